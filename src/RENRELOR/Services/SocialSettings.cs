/*
 * The social networks of the player. GetSocialService gives the network service in use: the one
 * of the player's region until the player signs in with another. Signing in goes through Unity's
 * Social API, whose stand-in refuses, so the service stays signed out: it has no network info, and
 * its user id is empty. The account switches of the settings (MailAccount, FBAccount, OKAccount,
 * VKAccount) sign in to or out of that network's service.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public interface ISocialSettings : IStatic, ISender, ISubscriber
    {
        SocialPlatform CurrentRegionSocial { get; }

        bool AfterWebPlatformDefinedSended { get; set; }

        ISocialService GetSocialService();
    }

    public class SocialSettings : MonoBehaviour, ISocialSettings
    {
        [SerializeField]
        private SocialPlatform regionSocial = SocialPlatform.Facebook;

        private List<ISubscriber> subscribers;
        private readonly Dictionary<SocialPlatform, SocialService> services = new Dictionary<SocialPlatform, SocialService>();
        private SocialService current;

        /// <summary>
        /// The network the player is signed in with; Undefined when signed out.
        /// </summary>
        public static SocialPlatform Platform
        {
            get
            {
                ISocialSettings settings = StaticContainer.SocialSettings;
                SocialNetworkInfo info = settings == null ? null : settings.GetSocialService().SocialNetworkInfo;
                return info == null ? SocialPlatform.Undefined : info.Platform;
            }
        }

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.SocialSettings; }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        #region ISender

        public string Description
        {
            get { return "[SocialSettings] " + name; }
            set { name = value; }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        #region ISocialSettings

        public SocialPlatform CurrentRegionSocial
        {
            get { return regionSocial; }
        }

        public bool AfterWebPlatformDefinedSended { get; set; }

        public ISocialService GetSocialService()
        {
            if (current == null)
            {
                current = Service(regionSocial);
            }
            return current;
        }

        #endregion

        public void Reaction(Message message, params object[] parameters)
        {
            if (message != Message.SettingsChanged)
            {
                return;
            }
            SocialPlatform platform;
            switch (parameters.Get<GameSettingsParameter>(0))
            {
                case GameSettingsParameter.MailAccount:
                    platform = SocialPlatform.Mail;
                    break;
                case GameSettingsParameter.FBAccount:
                    platform = SocialPlatform.Facebook;
                    break;
                case GameSettingsParameter.OKAccount:
                    platform = SocialPlatform.Odnoklassniki;
                    break;
                case GameSettingsParameter.VKAccount:
                    platform = SocialPlatform.Vkontakte;
                    break;
                default:
                    return;
            }
            SocialService service = Service(platform);
            bool signIn = parameters.Get<bool>(0);
            if (signIn && !service.IsLoggedIn)
            {
                current = service;
                service.Login();
            }
            else if (!signIn && service.IsLoggedIn)
            {
                service.Logout();
            }
        }

        private SocialService Service(SocialPlatform platform)
        {
            SocialService service;
            if (!services.TryGetValue(platform, out service))
            {
                service = new SocialService(platform);
                service.LoginFail += () => Debug.Log(Description + " sign-in to " + platform + " refused");
                services[platform] = service;
            }
            return service;
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }
    }

    /// <summary>
    /// One social network, signed in through Unity's Social API.
    /// </summary>
    public class SocialService : ISocialService
    {
        private readonly SocialPlatform platform;
        private List<ISubscriber> subscribers;
        private bool loggedIn;

        public SocialService(SocialPlatform platform)
        {
            this.platform = platform;
        }

        public event Action<ISocialService, SocialInitializationState> InitializationFinished;

        public event Action<ISocialService> LoginSucceed;

        public event Action<string> GroupJoined;

        public event Action LoginFail;

        public event Action LogoutSucceed;

        public event Action GroupJoinErrorOccured;

        public bool IsLoggedIn
        {
            get { return loggedIn; }
        }

        public bool IsInitialized
        {
            get { return true; }
        }

        /// <summary>
        /// Known only once signed in.
        /// </summary>
        public SocialNetworkInfo SocialNetworkInfo { get; private set; }

        public Tanks.Models.Player Player
        {
            get { return null; }
        }

        public IEnumerable<SocialNetworkGroup> AllSocialGroups
        {
            get { return new SocialNetworkGroup[0]; }
        }

        public string Description
        {
            get { return "[SocialService] " + platform; }
            set { }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (!Subscribers.Contains(subscriber))
            {
                Subscribers.Add(subscriber);
            }
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
        }

        public void Login()
        {
            UnityEngine.Social.localUser.Authenticate(success =>
            {
                loggedIn = success;
                if (success)
                {
                    SocialNetworkInfo = new SocialNetworkInfo { Platform = platform };
                    if (LoginSucceed != null)
                    {
                        LoginSucceed(this);
                    }
                }
                else if (LoginFail != null)
                {
                    LoginFail();
                }
            });
        }

        public void Logout()
        {
            loggedIn = false;
            SocialNetworkInfo = null;
            if (LogoutSucceed != null)
            {
                LogoutSucceed();
            }
        }

        /// <summary>
        /// The user's id in the network; empty while signed out.
        /// </summary>
        public string Uid()
        {
            return loggedIn ? UnityEngine.Social.localUser.userName : string.Empty;
        }

        public string AvatarUrl()
        {
            return string.Empty;
        }

        public void InviteFriend()
        {
        }

        public void ShowPayment(string item_id)
        {
        }

        public Dictionary<string, string> GetAuthParams()
        {
            return new Dictionary<string, string>();
        }

        public SocialPrice GetPriceById(string item_id)
        {
            return null;
        }

        public string GetPriceStringById(string item_id)
        {
            return string.Empty;
        }

        public void PostNewLevelToWall()
        {
        }

        public void Post(string text, Texture2D img)
        {
        }

        public void PostAchievement(AchievementsIds.Id webAchievement, string text)
        {
        }

        public List<string> GetFriendsAppUsersIds()
        {
            return new List<string>();
        }

        public void UpdateSocialActivity()
        {
        }

        public void JoinGroup(string id)
        {
            if (GroupJoinErrorOccured != null)
            {
                GroupJoinErrorOccured();
            }
        }
    }
}
