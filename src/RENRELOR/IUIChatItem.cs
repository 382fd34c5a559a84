/*
 * Chat message item with sender info, sticker, text and a DateTime time.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
	public interface IUIChatItem : IUIItem {

		IUIPlayerInfo Player { get; }

		Sprite Sticker { get; }

		string Message { get; }

		DateTime Time { get;}
	}
}
