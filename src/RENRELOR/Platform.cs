/*
 * Base component shared by every external platform. Subclasses supply sign-in, score and
 * achievement reporting, and the leaderboard and achievement screens, while optional social
 * features default to doing nothing or returning null. It also keeps a list of subscribers and
 * forwards every message passed to Event to each of them in the order they were added. This is how
 * a platform announces things such as finished initialisation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tanks.Enums;

namespace RENRELOR
{
    public abstract class Platform : MonoBehaviour, IPlatform, ISender
    {
        [SerializeField]
        private TypeExternalPlatform _TypePlatform;

        private List<ISubscriber> subscribers;

        public abstract bool IsLoggedIn { get; }

        public abstract bool IsInitialized { get; }

        public abstract Player Player { get; set; }

        public abstract SocialNetworkInfo SocialNetworkInfo { get; set; }

        public abstract string UserId { get; }

        public abstract void Init();

        public abstract void Login();

        public virtual void Logout()
        {
        }

        public abstract void ReportLeaderboardScore(string leaderboardID, long score);

        /// <summary>
        /// Callers must handle null from this and the other default getters on platforms that do
        /// not override them.
        /// </summary>
        public virtual string AvatarUrl()
        {
            return null;
        }

        public virtual void InviteFriend()
        {
        }

        public virtual void ShowPayment(string item_id)
        {
        }

        public virtual Dictionary<string, string> GetAuthParams()
        {
            return null;
        }

        public virtual SocialPrice GetPriceById(string item_id)
        {
            return null;
        }

        public virtual string GetPriceStringById(string item_id)
        {
            return null;
        }

        public virtual void PostNewLevelToWall()
        {
        }

        public virtual void Post(string text, Texture2D img)
        {
        }

        public virtual List<string> GetFriendsAppUsersIds()
        {
            return null;
        }

        public virtual void UpdateSocialActivity()
        {
        }

        public abstract void ShowMyLeaderboard();

        public abstract void ShowMyAchievments();

        public abstract void ReportAchievement(string achievmentID, double progress);

        public virtual void JoinGroup(string id)
        {
        }

        public TypeExternalPlatform TypePlatform
        {
            get { return _TypePlatform; }
        }

        public string Description
        {
            // The getter prefixes the GameObject's name but the setter stores the raw value, so
            // after setting "Main", reading gives "[PlatformFacebook]Main".
            get { return "[PlatformFacebook]" + base.name; }
            set { base.name = value; }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                // The list is created on first access, so callers never see null.
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so each subscriber receives a message once.
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] _parameters)
        {
            // Count is read on every pass, so a subscriber added during a Reaction call is
            // notified in the same pass.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }
    }
}
