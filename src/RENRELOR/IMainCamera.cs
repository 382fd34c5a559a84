using UnityEngine;

namespace RENRELOR
{
	/// <summary>
	/// Control camera position in combat system.
	/// </summary>
	public interface IMainCamera : IStatic, ISender, ISubscriber
	{
		IUnitBehaviour CurrentTarget  { get; }

		bool SpectatorMode { get; }

		bool Zoom { get; }

		void Quake ();

		void SetTarget(IUnitBehaviour target);

		LayerMask Mask  { get; }

		float TurretIndicationZoomSqrDist  { get; }

		Camera Camera { get; }
	}
}
