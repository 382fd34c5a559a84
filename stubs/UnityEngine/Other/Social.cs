// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms.ISocialPlatform,
// ILocalUser, IUserProfile). No sign-in service is reachable: sign-in and reports call back false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public string userName
            {
                get { return string.Empty; }
            }

            public bool authenticated
            {
                get { return false; }
            }

            /// <summary>Refused at once.</summary>
            public void Authenticate(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }

        private sealed class LocalPlatform : ISocialPlatform
        {
            private readonly ILocalUser user = new LocalUser();

            public ILocalUser localUser
            {
                get { return user; }
            }

            public override string ToString()
            {
                return "UnityEngine.SocialPlatforms.Local";
            }
        }

        private static ISocialPlatform active;

        /// <summary>The platform in use; the local one, which refuses sign-in, until another is set.</summary>
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new LocalPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void ShowAchievementsUI()
        {
        }

        public static void ShowLeaderboardUI()
        {
        }
    }
}
