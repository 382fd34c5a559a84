/*
 * Abstraction over an external social or store platform. It covers the lifecycle through Init,
 * Login and Logout with IsInitialized and IsLoggedIn flags, user identity and auth parameters,
 * payments and price lookup keyed by item id strings, wall posts, friends, leaderboards,
 * achievements and group joining.
 */
using System.Collections.Generic;
using Tanks.Models;
using UnityEngine;

namespace RENRELOR
{
	public interface IPlatform 
	{
		TypeExternalPlatform TypePlatform { get; }

		bool IsLoggedIn { get; }

		bool IsInitialized { get; }

		SocialNetworkInfo SocialNetworkInfo { get; }

		Player Player { get; }

		string UserId { get; }

		void Init ();

		void Login();

		void Logout();

		void ReportLeaderboardScore(string leaderboardID, long score);

		string AvatarUrl ();

		void InviteFriend ();

		void ShowPayment(string item_id);

		/// <summary>
		/// Returns string key and value pairs; the keys are chosen by each implementation.
		/// </summary>
		Dictionary<string, string> GetAuthParams ();

		/// <summary>
		/// Two lookups for the same item id: a structured SocialPrice here and a display string
		/// below.
		/// </summary>
		SocialPrice GetPriceById(string item_id); 

		string GetPriceStringById(string item_id);

		void PostNewLevelToWall ();

		void Post (string text, Texture2D img);

		List<string> GetFriendsAppUsersIds ();

		void UpdateSocialActivity ();

		void ShowMyLeaderboard ();

		void ShowMyAchievments ();

		/// <summary>
		/// progress is a double, while ReportLeaderboardScore takes a long score.
		/// </summary>
		void ReportAchievement (string achievmentID, double progress);

		void JoinGroup (string id);
	}
}
