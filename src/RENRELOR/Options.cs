/*
 * A persistent settings hub that survives scene loads, registers itself in the static container
 * and routes every setting through five appliers: common, graphics, controls, markers and sound.
 * Start initialises the appliers, links this component both ways with the UI, forwards its own
 * events to UI, sounds, input, profile, localization and social settings, sets the desktop
 * resolution and loads saved values. Reaction handles messages. A settings change goes to the
 * applier of its tab, closing the settings window saves everything, and a finished map load
 * applies material quality. GetParameter turns the settings into integers for callers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class Options : MonoBehaviour, IOptions, IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// Created lazily by the Subscribers property; AddSubscriber keeps it free of duplicates.
        /// </summary>
        private List<ISubscriber> subscribers;

        [SerializeField] CommonSettingsApplier commonApplier = new CommonSettingsApplier();
        [SerializeField] GraphicsSettingsApplier graphicApplier = new GraphicsSettingsApplier();
        [SerializeField] ControllsSettingsApplier controlsApplier = new ControllsSettingsApplier();
        [SerializeField] MarkersSettingsApplier markersApplier = new MarkersSettingsApplier();
        [SerializeField] SoundSettingsApplier soundApplier = new SoundSettingsApplier();

        /// <summary>
        /// While true, the DataInited handler loads the graphics, controls and marker settings.
        /// Start clears it after its own load, so that load happens only once.
        /// </summary>
        private bool firstEnter = true;

        #region Misc

        public string PlayerName { get { return StaticContainer.Profile.PlayerName; } }
        /// <summary>
        /// Produces "#&lt;profile id&gt; v&lt;version&gt;", for example "#42 v1.0".
        /// </summary>
        public string PlayerID { get { return string.Format("#{0} v{1}", StaticContainer.Profile.ID, RENRELOR.StaticType.DevelopmentData.Instance<IDevelopmentData>().Version); } }
        public int Language { get { return commonApplier.Language; } }
        public int Notifications { get { return commonApplier.Notifications; } }
        public CurrencyValue ChangeNickPrice { get { return RENRELOR.StaticType.Profile.Instance<IProfile>().ChangeNickPrice; } }

        #endregion

        #region CommonSettings

        public bool OKAccount { get { return commonApplier.OKAccount; } }
        public bool FBAccount { get { return commonApplier.FBAccount; } }
        public bool MailAccount { get { return commonApplier.MailAccount; } }
        public bool VKAccount { get { return commonApplier.VKAccount; } }

        #endregion

        #region GraphicSettings

        public GraphicSettings CurrentGraphicsDefaults
        {
            get
            {
                // Clamps the applier's index into the defaults array before indexing. A value of
                // -1 logs an error and uses 0. An index of 5 with 4 entries logs an error and uses
                // 3.
                var graphicsQualityIndex = graphicApplier.GraphicsQuality;
                if (graphicsQualityIndex < 0) { Debug.LogError("Index of GraphicsQualityLogic is -1!"); graphicsQualityIndex = 0; }
                if (graphicsQualityIndex >= graphicApplier.GraphicsDefaults.Length) { Debug.LogErrorFormat(this, "Index of GraphicsQualityLogic is '{0}' from '{1}'!", graphicsQualityIndex, graphicApplier.GraphicsDefaults.Length); graphicsQualityIndex = graphicApplier.GraphicsDefaults.Length - 1; }
                return graphicApplier.GraphicsDefaults[graphicsQualityIndex];
            }
        }

        public bool FullScreen { get { return graphicApplier.FullScreen; } }
        public int GraphicsQuality { get { return graphicApplier.GraphicsQuality; } }
        public QualitySettingLevel GraphicsQualityLevel { get { return graphicApplier.GraphicsQualitySettings.level; } }
        public int RenderDistance { get { return graphicApplier.GraphicsQualitySettings.renderDistanceValue; } }
        public int RenderDistanceQuality { get { return graphicApplier.GraphicsQualitySettings.renderDistanceQuality; } }
        public int TextureQuality { get { return graphicApplier.GraphicsQualitySettings.textureQuality; } }
        public bool Shadows { get { return graphicApplier.GraphicsQualitySettings.shadows; } }
        public bool Effects { get { return graphicApplier.GraphicsQualitySettings.effects; } }

        #endregion

        #region ControlSettings

        public float JoystickSens { get { return controlsApplier.JoystickSens; } }
        public bool AlternativeCamera { get { return controlsApplier.AlternativeCamera; } }
        public bool LeftHanded { get { return controlsApplier.LeftHanded; } }
        /// <summary>
        /// Reads the controls applier's CameraLock value under a different name.
        /// </summary>
        public bool TurretLock { get { return controlsApplier.CameraLock; } }
        public bool AlternativeControls { get { return controlsApplier.AlternativeCamera; } }
        public bool CameraVerticalControl { get { return controlsApplier.CameraVerticalControl; } }
        public bool ShootSecondButton { get { return controlsApplier.SecondShootButton; } }
        public bool DoubleTapShot { get { return controlsApplier.DoubleTapShot; } }
        public bool BackingReverse { get { return controlsApplier.BackingReverse; } }
        
        #endregion

        #region MarkerSettings
        /// <summary>
        /// Delegates to the marker applier; GetParameter uses the same lookup for its marker cases.
        /// </summary>
        public bool GetMarker(UnitMarkerType markerType)
        {
            return markersApplier.GetMarker(markerType);
        }
        #endregion

        #region SoundSettings
        public float GetSoundVolume(GameSettingsParameter soundsType)
        {
            return soundApplier.GetSoundVolume(soundsType);
        }
        #endregion

        /// <summary>
        /// Registers in Awake so the instance is in the static container before any Start runs.
        /// DontDestroyOnLoad keeps it alive across scenes.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void Start()
        {
            // The appliers are initialised before any subscription or load, so their state exists
            // before any message or saved value reaches them.
            graphicApplier.Init();
            commonApplier.Init();
            controlsApplier.Init();
            markersApplier.Init();
            soundApplier.Init();

            // Two-way link: Options hears the UI's messages (setting changes, window close,
            // message boxes) and the UI receives the events Options sends.
            RENRELOR.StaticType.UI.Instance().AddSubscriber(this);
            AddSubscriber(RENRELOR.StaticType.UI.Instance());
            AddSubscriber(RENRELOR.StaticType.Sounds.Instance());
            AddSubscriber(RENRELOR.StaticType.Input.Instance());
            AddSubscriber(RENRELOR.StaticType.Profile.Instance());
            AddSubscriber(RENRELOR.StaticType.Localization.Instance());
            AddSubscriber(RENRELOR.StaticType.SocialSettings.Instance());

            // On non-mobile platforms it switches to the last listed resolution in full screen.
            // The length check avoids indexing an empty list.
            if (!RENRELOR.StaticType.Input.Instance<IInput>().IsMobile && Screen.resolutions.Length > 0)
            {
                Resolution res = Screen.resolutions[Screen.resolutions.Length - 1];           
                Screen.SetResolution(res.width, res.height, true);
            }

            // Sound and common settings are loaded only here, not by LoadSettings or the
            // DataInited handler.
            soundApplier.LoadSettings();
            commonApplier.LoadSettings();
            // The saved graphics, controls and markers too, before the first map's LoadMapComplete reads the quality.
            LoadSettings();
            // Stops the DataInited handler from loading the same settings a second time.
            firstEnter = false;
        }

        /// <summary>
        /// Returns each setting as an int. Booleans become 1 or 0, and joystick sensitivity is
        /// scaled by 100 and rounded, so 0.75 becomes 75. The first switch has no default, so
        /// unmatched parameters fall through to the second, and anything matched by neither returns
        /// 0.
        /// </summary>
        public int GetParameter(GameSettingsParameter param)
        {
            switch (param)
            {
                case GameSettingsParameter.Language:
                    return Language;

                case GameSettingsParameter.FBAccount:
                    return FBAccount ? 1 : 0;

                case GameSettingsParameter.VKAccount:
                    return VKAccount ? 1 : 0;

                case GameSettingsParameter.OKAccount:
                    return OKAccount ? 1 : 0;

                case GameSettingsParameter.MailAccount:
                    return MailAccount ? 1 : 0;

                case GameSettingsParameter.Notifications:
                    return Notifications;

                case GameSettingsParameter.MarkerFlag:
                    return markersApplier.GetMarker(UnitMarkerType.Flag) ? 1 : 0;

                case GameSettingsParameter.MarkerHP:
                    return markersApplier.GetMarker(UnitMarkerType.HP) ? 1 : 0;

                case GameSettingsParameter.MarkerPlayerNmae:
                    return markersApplier.GetMarker(UnitMarkerType.Nick) ? 1 : 0;

                case GameSettingsParameter.MarkerUnitLevel:
                    return markersApplier.GetMarker(UnitMarkerType.Level) ? 1 : 0;

                case GameSettingsParameter.MarkerUnitClass:
                    return markersApplier.GetMarker(UnitMarkerType.Class) ? 1 : 0;

                case GameSettingsParameter.MarkerUnitModel:
                    return markersApplier.GetMarker(UnitMarkerType.UnitName) ? 1 : 0;
            }

            switch (param)
            {
                case GameSettingsParameter.Effects:
                    return Effects ? 1 : 0;

                case GameSettingsParameter.Textures:
                    return TextureQuality;

                case GameSettingsParameter.ClippingPlanes:
                    return RenderDistance;

                case GameSettingsParameter.Shadows:
                    return Shadows ? 1 : 0;

                case GameSettingsParameter.JoystickSens:
                    return Mathf.RoundToInt(JoystickSens * 100f);

                case GameSettingsParameter.DoubleTapShot:
                    return DoubleTapShot ? 1 : 0;

                case GameSettingsParameter.BackingReverse:
                    return BackingReverse ? 1 : 0;

                case GameSettingsParameter.CameraLock:
                    return TurretLock ? 1 : 0;

                case GameSettingsParameter.CameraVerticalControl:
                    return CameraVerticalControl ? 1 : 0;

                case GameSettingsParameter.EffectsVolume:
                    // Volumes are rounded from the sound applier's float to the nearest integer,
                    // so 62.4 becomes 62.
                    return Mathf.RoundToInt(soundApplier.GetSoundVolume(GameSettingsParameter.EffectsVolume));

                case GameSettingsParameter.MasterVolume:
                    return Mathf.RoundToInt(soundApplier.GetSoundVolume(GameSettingsParameter.MasterVolume));

                case GameSettingsParameter.MusicVolume:
                    return Mathf.RoundToInt(soundApplier.GetSoundVolume(GameSettingsParameter.MusicVolume));

                case GameSettingsParameter.SpeechVolume:
                    return Mathf.RoundToInt(soundApplier.GetSoundVolume(GameSettingsParameter.SpeechVolume));

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Covers only graphics, controls and markers; it is called from Start and from the
        /// DataInited handler while firstEnter is set.
        /// </summary>
        private void LoadSettings()
        {
            graphicApplier.LoadSettings();
            controlsApplier.LoadSettings();
            markersApplier.LoadSettings();
        }

        /// <summary>
        /// Writes all five appliers, including sound and common, which LoadSettings leaves out,
        /// then marks FirstBoot in PlayerPrefs.
        /// </summary>
        private void SaveSettings()
        {
            graphicApplier.SaveSettings();
            commonApplier.SaveSettings();
            controlsApplier.SaveSettings();
            markersApplier.SaveSettings();
            soundApplier.SaveSettings();

            PlayerPrefs.SetInt("FirstBoot", 1);
        }

        #region AbstractSubscriber
        public string Description { get { return "[Oprions]"; } set { } }
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                #region DataUpdate
                case Message.DataInited:
                    if (firstEnter)
                    {
                        LoadSettings();
                        firstEnter = false;
                    }
                    break;
                #endregion

                #region WindowSystem
                case Message.WindowClosed:
                    // Settings are persisted only when the Settings window closes, not on each
                    // UISettingChange.
                    if (parameters.Get<PSYWindow>(0) == PSYWindow.Settings)
                    {
                        SaveSettings();
                    }
                    break;
                #endregion

                case Message.UISettingChange:
                    // The first parameter picks the tab, and the whole parameter array, tab
                    // included, goes to that tab's applier. A tab missing from the switch is
                    // ignored.
                    var key = parameters.Get<SettingsTab>(0);

                    switch (key)
                    {
                        case SettingsTab.Main:
                            commonApplier.Apply(parameters);
                            break;

                        case SettingsTab.Graphics:
                            graphicApplier.Apply(parameters);                      
                            break;

                        case SettingsTab.Controls:
                            controlsApplier.Apply(parameters);
                            break;

                        case SettingsTab.Markers:
                            markersApplier.Apply(parameters);
                            break;

                        case SettingsTab.Sound:
                            soundApplier.Apply(parameters);
                            break;
                    }
                    break;

                #region MessageBox
                case Message.MessageBoxResult:
                    var messageBoxType = parameters.Get<MessageBoxType>(0);

                    // Message boxes of other types are left to other subscribers.
                    if (messageBoxType != MessageBoxType.ServerSelect) { break; }

                    if (parameters.Get<bool>(0))
                    {
                        GameData.QuitGame();
                    }
                    break;
                #endregion

                case Message.PlatformUserLoginned:
                    // After a platform login, the common applier refreshes its platform account
                    // state.
                    commonApplier.ApplyPlatform();
                    break;


                case Message.LoadMapComplete:
                    // Each map load applies the material quality of the clamped current graphics
                    // defaults.
                    ExtensionMethods.ChangeMaterialQuality(CurrentGraphicsDefaults.MaterialQualityLevel);
                    break;
            }
        }
        #endregion

        #region AbstractSender
        public List<ISubscriber> Subscribers { get { if(subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; } }
        /// <summary>
        /// Duplicate adds are ignored, so each subscriber receives an event once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber){if(Subscribers.Contains(subscriber)) { return; }Subscribers.Add(subscriber);}
        public void RemoveSubscriber(ISubscriber subscriber){Subscribers.Remove(subscriber);}
        /// <summary>
        /// Delivers the message to subscribers in the order they were added, passing the same
        /// parameter array to each.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion

        #region AbstractStatic
        /// <summary>
        /// Always reports an instance, since this component registers itself in Awake.
        /// </summary>
        public bool IsEmpty
        {
            get { return false; }
        }

        public RENRELOR.StaticType StaticType
        {
            get{return RENRELOR.StaticType.Options;}
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        /// <summary>
        /// Unhooks from the UI and clears the static slot, so no destroyed Options stays
        /// registered. Only the UI link is undone; the subscribers added in Start stay in this
        /// component's own list.
        /// </summary>
        private void OnDestroy()
        {
            RENRELOR.StaticType.UI.Instance().RemoveSubscriber(this);
            DeleteInstance();
        }
    }
}
