/*
 * Chat user info with id, name, user type, friend, moderator, ban and black list flags, chevron
 * and online status.
 */
using System;

namespace RENRELOR
{
	public interface IUIPlayerInfo
	{
		int ID { get; }

		string Name { get; }

		ChatUserType Type { get; }

		bool IsFriend { get; }

		bool IsModerator { get; }

		bool InBanList  { get; }

		bool InBlackList { get; }

		int Chevron { get; }

		bool IsOnline { get; }
	}
}
