using UnityEngine;

namespace RENRELOR
{
	/// <summary>
	/// Interface for entity of Pointers in the game.
	/// </summary>
	public interface IUINotificationPointer 
	{
		string Text { get; }

		Sprite Sprite { get; }
	}
}
