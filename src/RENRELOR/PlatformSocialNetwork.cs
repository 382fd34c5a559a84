/*
 * A social network's platform (Facebook, VKontakte or Odnoklassniki: the type comes from its data under
 * Resources/Platforms). Login signs in through Unity's Social API, as PlatformAndroid does. A sign-in is
 * reported to the factory as PlatformUserLoginned with the platform's type; a refusal is only logged, as
 * PlatformAndroid reports it, and the player stays on the screen he is on. A post (the statistics window's
 * screenshot) signs in the same way and logs a refusal as Login does. Leaderboards and achievements
 * belong to the Android platform, so here they do nothing.
 */
using UnityEngine;

namespace RENRELOR
{
    public class PlatformSocialNetwork : Platform
    {
        public override bool IsLoggedIn
        {
            get { return Social.localUser.authenticated; }
        }

        public override bool IsInitialized
        {
            get { return true; }
        }

        public override SocialNetworkInfo SocialNetworkInfo
        {
            get;
            set;
        }

        public override Player Player
        {
            get;
            set;
        }

        public override string UserId
        {
            get { return Social.localUser.userName; }
        }

        public override void Init()
        {
        }

        public override void Login()
        {
            Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        Event(Message.PlatformUserLoginned, TypePlatform);
                    }
                    else
                    {
                        Debug.LogError("TF: " + TypePlatform + " login FAILED !!!");
                    }
                });
        }

        // A post signs in first, as Login does; a refusal is logged the same way.
        public override void Post(string text, Texture2D img)
        {
            Social.localUser.Authenticate((bool success) =>
                {
                    if (!success)
                    {
                        Debug.LogError("TF: " + TypePlatform + " post FAILED !!!");
                    }
                });
        }

        public override void ReportLeaderboardScore(string leaderboardID, long score)
        {
        }

        public override void ShowMyLeaderboard()
        {
        }

        public override void ShowMyAchievments()
        {
        }

        public override void ReportAchievement(string achievmentID, double progress)
        {
        }
    }
}
