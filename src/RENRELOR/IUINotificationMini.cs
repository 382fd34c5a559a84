/*
 * Compact notification with two text lines and a sprite.
 */
using UnityEngine;
using RENRELOR;

namespace RENRELOR
{
	public interface IUINotificationMini 
	{
		string Text1 { get; }

		string Text2 { get; }

		Sprite Sprite { get; }
	}
}
