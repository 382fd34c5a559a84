/*
 * The e-mail account as a platform. Its sign-in is EMail's request to the server, made on the same
 * PlatformLogin message, so Login sends nothing itself; EMail reports the sign-in as
 * PlatformUserLoginned(Mail), and the factory keeps this platform as the last one active. The account
 * is signed in once its address is confirmed. It has no leaderboards or achievements.
 */
namespace RENRELOR
{
    public class PlatformMail : Platform
    {
        public override bool IsLoggedIn
        {
            get { return StaticType.Profile.Instance<IProfile>().PlayerEmailConfirmed; }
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
            get { return StaticType.Profile.Instance<IProfile>().PlayerEmail; }
        }

        public override void Init()
        {
        }

        public override void Login()
        {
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
