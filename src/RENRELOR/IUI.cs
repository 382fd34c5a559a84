using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	/// <summary>
	/// Base class for managing interface
	/// </summary>
	public interface IUI : IStatic, ISubscriber, ISender
	{
		/// <summary>
		/// Resolution factor between pc and device interface
		/// </summary>
		/// <value>The PC resolution factor.</value>
		float PCResolutionFactor { get; }

		float CanvasCoefficient { get; }

		bool IsSteam { get; }

		CanvasScaler Scaler { get; }

		bool CriticalTime { get; set; }
		/// <summary>
		/// Main canvas
		/// </summary>
		/// <value>The canvas.</value>
		Canvas Canvas { get; }

		RectTransform CanvasRect { get; }

		bool PCScale { get; set; }

		void EnableListener (bool value);

		Vector2 WorldToCanvasPoint (Vector3 targetPosition);

		void AddDebug(string debug);

		List<IUIFullScreenSale> FullScreenSale { get; }

		int FullScreenSaleMinTime { get; }
	}
}
