/*
 * Holds the common game settings, a language value and a notifications value, and reports changes
 * through the options object that Init fetches. Init must run before any method that raises
 * events. Apply picks an action from an integer selector: a nick change goes to the store, server
 * selection raises a settings event and opens a message box, language and notifications update
 * their fields and notify, and account toggles raise per-platform events. The account flags are
 * not stored fields; each read works them out from the social service's current platform.
 * SaveSettings writes fields and flags to PlayerPrefs, and LoadSettings reads back only
 * notifications and language, then re-broadcasts both.
 */
namespace RENRELOR
{
    using UnityEngine;

    [System.Serializable]
    public class CommonSettingsApplier : IGameSettingsApplier
    {
        [Header("Common")]
        [SerializeField]
        private int language;
        /// <summary>
        /// Null until Init runs. Apply, ApplyPlatform, SetNotifications, SetAccount and
        /// LoadSettings all call Event on it.
        /// </summary>
        private IOptions mainOptions;
        [SerializeField]
        private int notifications = 1;

        public bool MailAccount
        {
            get
            {
                // The service is looked up again on every read, so the flag follows whatever
                // account is active at that moment. Any missing link in the chain yields false
                // instead of throwing. The FB, OK and VK properties below use the same pattern for
                // their own platforms.
                ISocialService socialService = StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService();
                return ((socialService != null) && (socialService.SocialNetworkInfo != null)) && (socialService.SocialNetworkInfo.Platform == SocialPlatform.Mail);
            }
        }

        public bool FBAccount
        {
            get
            {
                ISocialService socialService = StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService();
                return ((socialService != null) && (socialService.SocialNetworkInfo != null)) && (socialService.SocialNetworkInfo.Platform == SocialPlatform.Facebook);
            }
        }

        public bool OKAccount
        {
            get
            {
                ISocialService socialService = StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService();
                return ((socialService != null) && (socialService.SocialNetworkInfo != null)) && (socialService.SocialNetworkInfo.Platform == SocialPlatform.Odnoklassniki);
            }
        }

        public bool VKAccount
        {
            get
            {
                ISocialService socialService = StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService();
                return ((socialService != null) && (socialService.SocialNetworkInfo != null)) && (socialService.SocialNetworkInfo.Platform == SocialPlatform.Vkontakte);
            }
        }

        public int Language =>
            this.language;

        public int Notifications =>
            this.notifications;

        /// <summary>
        /// Must be called before Apply, ApplyPlatform or LoadSettings, because each of them
        /// dereferences mainOptions.
        /// </summary>
        public void Init()
        {
            this.mainOptions = StaticContainer.Options;
        }

        public void Apply(params object[] parameters)
        {
            // The int read with Get<int>(0) selects the action. A selector outside 0 to 4 matches
            // no case, so nothing happens.
            switch (parameters.Get<int>(0))
            {
                case 0:
                    // The nick change is only forwarded when a string is found. It goes to the
                    // store as a ChangeNick reaction that carries the configured change price and
                    // the new nick. Nothing in this class changes the nick itself.
                    if (parameters.Get<string>(0) != null)
                    {
                        ((ISubscriber)StaticType.Store.Instance()).Reaction(Message.ChangeNick, new object[] { StaticContainer.Options.ChangeNickPrice, parameters.Get<string>(0) });
                    }
                    break;

                case 1:
                    // The change is announced first, then a server-select message box is
                    // requested. The strings after the box type are passed through unchanged.
                    this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.Server });
                    this.mainOptions.Event(Message.MessageBox, new object[] { MessageBoxType.ServerSelect, "UI_MB_ServerSelectingTittle", "UI_MB_ServerSelectingText", "UI_Quit", "UI_Cancel" });
                    break;

                case 2:
                    // The second int is an index into AvailableLanguages, not a language value.
                    // For example, 2 stores the int value of the third available language.
                    // Listeners are then told the new Language.
                    this.language = (int)StaticType.Localization.Instance<ILocalization>().AvailableLanguages[parameters.Get<int>(1)];
                    this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.Language, this.Language });
                    break;

                case 3:
                    this.SetNotifications(parameters.Get<int>(1));
                    break;

                case 4:
                    // SetAccount only broadcasts the flag it is given. No account state is kept in
                    // this class.
                    this.SetAccount(parameters.Get<SocialType>(0), parameters.Get<bool>(0));
                    break;
            }
        }

        /// <summary>
        /// Re-broadcasts notifications and then language, so listeners see the values LoadSettings
        /// has just read.
        /// </summary>
        private void ApplySettings()
        {
            this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.Notifications, this.Notifications });
            this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.Language, this.Language });
        }

        /// <summary>
        /// Broadcasts the four account flags as the social service reports them right now, one
        /// event each, in the order Mail, OK, VK, FB.
        /// </summary>
        public void ApplyPlatform()
        {
            this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.MailAccount, this.MailAccount });
            this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.OKAccount, this.OKAccount });
            this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.VKAccount, this.VKAccount });
            this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.FBAccount, this.FBAccount });
        }

        /// <summary>
        /// The value is stored without a range check, so any int is kept, broadcast and later
        /// saved.
        /// </summary>
        private void SetNotifications(int val)
        {
            this.notifications = val;
            this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.Notifications, this.Notifications });
        }

        /// <summary>
        /// Raises the event with the caller's flag. The account properties still reflect the social
        /// service, so a later SaveSettings writes the service's state, not this value. SocialType
        /// values with no case here are ignored.
        /// </summary>
        private void SetAccount(SocialType type, bool val)
        {
            switch (type)
            {
                case SocialType.Mail:
                    this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.MailAccount, val });
                    break;

                case SocialType.OK:
                    this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.OKAccount, val });
                    break;

                case SocialType.VK:
                    this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.VKAccount, val });
                    break;

                case SocialType.Facebook:
                    this.mainOptions.Event(Message.SettingsChanged, new object[] { GameSettingsParameter.FBAccount, val });
                    break;
            }
        }

        /// <summary>
        /// Each account flag is saved as 1 or 0, computed from the live social service at the
        /// moment of saving.
        /// </summary>
        public void SaveSettings()
        {
            PlayerPrefs.SetInt("CommonSettings_Notifications", this.notifications);
            PlayerPrefs.SetInt("CommonSettings_VK", this.VKAccount ? 1 : 0);
            PlayerPrefs.SetInt("CommonSettings_FB", this.FBAccount ? 1 : 0);
            PlayerPrefs.SetInt("CommonSettings_OK", this.OKAccount ? 1 : 0);
            PlayerPrefs.SetInt("CommonSettings_Mail", this.MailAccount ? 1 : 0);
            PlayerPrefs.SetInt("CommonSettings_Language", this.Language);
        }

        /// <summary>
        /// Only notifications and language are read back; account flags always come from the social
        /// service, so none are read here. A missing key falls back to 1 for notifications and to
        /// the localization service's CurrentLanguage for language. ApplySettings then broadcasts
        /// both values.
        /// </summary>
        public void LoadSettings()
        {
            this.notifications = PlayerPrefs.GetInt("CommonSettings_Notifications", 1);
            this.language = PlayerPrefs.GetInt("CommonSettings_Language", (int)StaticType.Localization.Instance<ILocalization>().CurrentLanguage);
            this.ApplySettings();
        }
    }
}
