/*
 * Notification popup with title, message, image URI, button labels and a sprite; Button maps a
 * button index to its ActionButtonType.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IUINotification
	{
		int ID  { get; }

		bool Loaded { get; }

		Sprite Sprite { get; set; }
		
		string Title { get; }
		
		string Message { get; }
		
		string ImageUri { get; }
		
		string[] Buttons { get; }

		ActionButtonType Button (int index);

		void SetSprite (Sprite sprite);
	}
}
