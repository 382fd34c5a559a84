/*
 * Android platform built on Unity's Social API with Google Play Games as the backend. When the
 * component starts, Init calls AuthenticateIfNeeded, which activates Play Games, announces
 * PlatformInitializationFinished to subscribers and then signs the user in. The leaderboard and
 * achievement screens sign in first when needed and open only after success. Score and progress
 * reports are sent without checking sign-in, and their results are only logged.
 */
using System;

using UnityEngine;

namespace RENRELOR
{
    public class PlatformAndroid : Platform
    {
        public override bool IsLoggedIn
        {
            get
            {
                // True only when a local user exists and is signed in.
                if (UnityEngine.Social.localUser != null && UnityEngine.Social.localUser.authenticated)
                    return true;
                else
                    return false;
            }
        }

        public override bool IsInitialized
        {
            // Always true, whether or not Play Games has been activated.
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

        public override void Init()
        {
            Debug.Log("TF: PlatformAndroid.Init()");
            AuthenticateIfNeeded();
        }

        public override void Login()
        {
            AuthenticateIfNeeded();
        }

        public override void ReportLeaderboardScore(string leaderboardID, long score)
        {
            Debug.Log("TF: PlatformAndroid: Reporting score " + score + " on leaderboard " + leaderboardID);
            Social.ReportScore(
                score,
                leaderboardID,
                (bool success) =>
                {
                    if (!success)
                        Debug.Log("TF: Failed to report score");
                    else
                        Debug.Log("TF: PlatformAndroid: Reported score successfully");
                });
        }

        public override string UserId
        {
            // Always empty, so no platform user id is exposed here.
            get { return string.Empty; }
        }

        public override void ShowMyLeaderboard()
        {
            // A missing local user ends here with an error log and no sign-in attempt.
            if (Social.localUser == null)
            {
                Debug.LogError("TF: Cant ShowMyLeaderboard! Social.localUser == null!");
                return;
            }

            // The leaderboard id is only logged; ShowLeaderboardUI is called without it.
            DT.Log("TF: Show LEADERBOARD id = {0}, authorized = {1}!", AchievementsIds.GetLeaderboardId(), Social.localUser.authenticated);
            if (!Social.localUser.authenticated)
            {
                AuthenticateIfNeeded((success) =>
                {
                    if (success)
                        Social.ShowLeaderboardUI();
                    else
                        Debug.LogError("TF: Cant ShowLeaderboardUI! Auth failed!");
                });
            }
            else
            {
                Social.ShowLeaderboardUI();
            }
        }

        public override void ShowMyAchievments()
        {
            if (Social.localUser == null)
            {
                Debug.LogError("TF: Cant ShowMyAchievments! Social.localUser == null!");
                return;
            }
            if (!Social.localUser.authenticated)
            {
                AuthenticateIfNeeded((success) => 
                { 
                    if(success)
                        Social.ShowAchievementsUI();
                    else
                        Debug.LogError("TF: Cant ShowMyAchievments! Auth failed!");
                });
            }
            else
            {
                Social.ShowAchievementsUI();
            }
        }

        public override void ReportAchievement(string achievmentID, double progress)
        {
            Debug.Log("TF: PlatformAndroid.ReportAchievement Start to report achievement: " + achievmentID);
            Social.ReportProgress(achievmentID, progress, (bool success) => { Debug.Log("TF: ReportAchievement: " + achievmentID + "; " + success); });
        }


        /// <summary>
        /// The callback gets false when there is no local user and true at once when the user is
        /// already signed in. Otherwise each call activates Play Games again and raises the event
        /// again, so subscribers can receive PlatformInitializationFinished more than once.
        /// </summary>
        public void AuthenticateIfNeeded(Action<bool> callback = null)
        {
            if (Social.localUser == null)
            {
                Debug.LogError("TF: !!! Social.localUser == NULL !!! Achievements will be disabled!");

                if (callback != null)
                    callback(false);
                return;
            }


            if (Social.localUser.authenticated)
            {
                Debug.Log("TF: Social.localUser.authenticated! Loading achievements...");
                if (callback != null)
                    callback(true);
            }
            else
            {
                GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
                // The event carries TypePlatform and is raised as soon as Activate returns a
                // platform, before sign-in finishes.
                if (GooglePlayGames.PlayGamesPlatform.Activate() != null)
                    Event(Message.PlatformInitializationFinished, TypePlatform);
                Social.localUser.Authenticate((bool success) =>
                    {
                        // The callback runs before the battle check, so callers get the result
                        // even during a battle; being in battle only suppresses the failure log.
                        if (callback != null)
                            callback(success);

                        if (StaticContainer.SceneManager.InBattle)
                        {
                            Debug.LogError("TF: Ignore social authenticating, bacause we are not in hangar.");
                            return;
                        }

                        if (!success)
                        {
                            Debug.LogError("TF: Achievments.AuthenticateIfNeeded(). Auth FAILED !!!");
                        }
                    });
            }
        }

        private void Start()
        {
            // Unity calls Start once for the component, so sign-in begins automatically without
            // any outside call.
            Debug.Log("TF: PlatformAndroid: " + Social.Active);
            Init();
        }
    }
}
