/*
 * Runs the game's external social and store platforms. On Start it loads platform prefabs from a
 * Resources folder into a table of sources keyed by platform type, then subscribes to the Input
 * and UI channels and adds the Bank and itself as its own subscribers. Button handlers and
 * incoming messages all pass through Reaction, which sends logins, leaderboard scores,
 * achievements and views to the live platform instances, or to all of them for AllPlatforms. When
 * a platform reports a login, the factory records it in a static field. Outside battle it then
 * waits for server data before saving the profile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace RENRELOR.ExternalPlatforms {

    public class PlatformsFactory : MonoBehaviour, ISubscriber, ISender, IPlatformsFactory, IStatic {

        [SerializeField]
        private string platformsPath = string.Empty;

        /// <summary>
        /// This flag makes sure AfterWebPlatformDefined is dispatched once only, even when several
        /// platforms report that they have finished initializing.
        /// </summary>
        private bool anyPlatformInitialized = false;

        /// <summary>
        /// Holds the live clones, at most one per type. Reaction sends all platform work here,
        /// never to platformSources.
        /// </summary>
        private Dictionary<TypeExternalPlatform, Platform> platforms = new Dictionary<TypeExternalPlatform, Platform>();
        /// <summary>
        /// Holds the prefab templates loaded by CheckPlatformSources. AddPlatform clones them into
        /// platforms and leaves the templates themselves unchanged.
        /// </summary>
        private Dictionary<TypeExternalPlatform, Platform> platformSources = new Dictionary<TypeExternalPlatform, Platform>();

        #region Static
        /// <summary>
        /// Because the field is static, its value is shared by every factory and stays set between
        /// scenes. It is assigned only in the PlatformUserLoginned case of Reaction.
        /// </summary>
        public static Platform lastPlatformActive;
        #endregion

        #region IStatic
        public bool IsEmpty { get { return false; } }

        public StaticType StaticType { get { return RENRELOR.StaticType.PlatformsFactory; } }

        /// <summary>
        /// Registers this object under StaticType.PlatformsFactory, so that other code can get it
        /// through StaticContainer. DeleteInstance clears the same slot.
        /// </summary>
        public void SaveInstance() {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance() {
            StaticContainer.Set(StaticType, null);
        }
        #endregion

		#region Свойства
		/// <summary>
		/// Возвращает последнюю платформу, на которой была авторизация в социальной сети
		/// Причем не важно, как была выполнена авторизация
		/// </summary>
		/// <value>The get last platform active.</value>
		public Platform GetLastPlatformActive
		{
			get{ return lastPlatformActive; }
		}
		#endregion

		#region Жизненный цикл
		void Awake () {
			// Keeps the factory and its child platform clones alive across scene loads, so logins
			// and lastPlatformActive survive a change of scene.
			DontDestroyOnLoad(this);
			SaveInstance();
		}

        void Start() {
            // A GameObject named "UIRoot" must already exist when Start runs, or accessing
            // transform here throws.
            transform.parent = GameObject.Find("UIRoot").transform;
            transform.localPosition = new Vector3(0, 0, 0);

            // определим источники платформ, которые есть
            this.CheckPlatformSources();
            foreach (TypeExternalPlatform type in platformSources.Keys) this.AddPlatform(type);

            if (!this.PlatformExists(TypeExternalPlatform.Facebook)) {
                Debug.Log("TF: Adding FaceBook Platform");
            }

            // Subscribing to Input and UI is what brings ButtonClick and other messages into
            // Reaction.
            RENRELOR.StaticType.Input.AddSubscriber(this);

            // The Bank is added before this object, so on every Event the Bank reacts first. This
            // is how BankBuyProductId reaches it.
            AddSubscriber(StaticContainer.Get(RENRELOR.StaticType.Bank));

            // Adding itself as a subscriber makes every Event this object sends, such as
            // PlatformLogin from a button, come back through its own Reaction.
            AddSubscriber(this);

            RENRELOR.StaticType.UI.AddSubscriber(this);
        }
        #endregion

        #region Поиск платформ
        /// <summary>
        /// Добавляются платформы, соответствующие источнику, который мы указали
        /// Потенциально возможные варианты: Facebook, Odnoklassniki
        /// </summary>
        /// <param name="typePlatform"></param>
        private bool AddPlatform(TypeExternalPlatform typePlatform) {
            // возможно, платформа уже существует
            if (this.PlatformExists(typePlatform)) {
                // Returning early keeps the Add below from throwing on a duplicate key.
                return false;
            }
            Platform platformSource = null;
            // If the type has no source, TryGetValue leaves platformSource as null, which the next
            // check handles.
            platformSources.TryGetValue(typePlatform, out platformSource);
            if (platformSource == null) {
                Debug.LogError("Уасилий! platformSources["+ typePlatform +"] == NULL", this.gameObject);
                return false;
            }
            platformSource = Instantiate(platformSource) as Platform;
            if (platformSource != null) {
                platforms.Add(typePlatform, platformSource);
                // Subscribing the factory to the new clone sends the clone's messages to this
                // object's Reaction.
                platforms[typePlatform].AddSubscriber(this);
                Debug.LogError("TF: Adding Platform: " + typePlatform);
				return true;
            }
            return false;
        }

        private bool PlatformExists(TypeExternalPlatform typePlatform) {
            if (platforms.ContainsKey(typePlatform)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Проверим, есть ли указанные источники платформ
        /// </summary>
        protected void CheckPlatformSources() {
            // With an empty path, platformSources stays the empty dictionary it started as, so
            // AddPlatform can never succeed.
            if (platformsPath != string.Empty) {
                platformSources = new Dictionary<TypeExternalPlatform, Platform>();

                // Every asset under the path is treated as a GameObject. Assets without a Platform
                // component are skipped.
                foreach (GameObject platformSource in Resources.LoadAll(platformsPath)) {
                    Platform platform = platformSource.GetComponent<Platform>();
                    if (platform != null) {
                        if (platform.TypePlatform != TypeExternalPlatform.Undefined) {
                            // Each platform type may appear only once under the path, because
                            // Dictionary.Add throws on a repeated key. Undefined types are never
                            // stored.
                            platformSources.Add(platform.TypePlatform, platform);
                        }
                    }
                }
            }
        }
        #endregion

        // эта функция вызывается при нажатии на кнопку "Запустить FaceBook Login"
        public void ClickFBLogin() {
            Debug.Log("TF: Button FB Click");
            // The login goes out as a PSYGUI event instead of calling the platform directly.
            PSYGUI.Event(
                         PSYEvent.PlatformLogin, PSYTools.ToParam(TypeExternalPlatform.Facebook) 
                        );
        }

        // эта функция вызывается при нажатии на кнопку "Запустить FaceBook ReportLeaderboardScore"
        public void ClickReportLeaderboardScore() {
            Debug.Log("TF: Button FB Click ReportLeaderboardScore");
            // Sending through Event lets every subscriber see the request. In Reaction, the
            // AllPlatforms value makes each live platform report the same score.
            this.Event(
                        Message.PlatformReportLeaderboardScore,
                        TypeExternalPlatform.AllPlatforms, "LEADERBOARD_ID_PLACEHOLDER", 100
                        );
        }

        // эта функция вызывается при нажатии на кнопку "Запустить FaceBook Screenshoot"
        public void ClickPostScreenshot() {
            Debug.Log("TF: Button FB Click Screenshoot");
            this.ScreenShot("Пробное описание к скриншоту");
        }

        #region Снимки
        /// <summary>
        /// Сделать снимок экрана
        /// </summary>
        /// <param name="description"></param>
        private void ScreenShot(string description) {
            // A coroutine is needed because the capture has to wait for the end of the frame.
            StartCoroutine(ShareScreenshot(description));
        }

        private IEnumerator ShareScreenshot(string description) {
            // Waiting here means the frame is fully rendered before the screen is read.
            yield return new WaitForEndOfFrame();
            TypeExternalPlatform typePlatform = TypeExternalPlatform.Facebook;
            Texture2D textureScreenshoot = MiscTools.GetScreenshot();

            Debug.Log("TF: PlatformScreenshotPost: " + typePlatform);

            // An exact type match is tried first, so a single platform is preferred over the
            // fan-out to all platforms.
            if (platforms.ContainsKey(typePlatform)) {
                platforms[typePlatform].Post(description, textureScreenshoot);
            } else if (typePlatform == TypeExternalPlatform.AllPlatforms) {
                foreach (Platform platform in platforms.Values) {
                    platform.Post(description, textureScreenshoot);
                }
            }
        }
        #endregion

        // эта функция вызывается при нажатии на кнопку "Посмотреть мой лидерборд"
        public void ClickShowMyLeaderboard() {
            // This request goes to the Android platform, and nothing happens if that platform has
            // not been created.
            this.Event(Message.PlatformShowMyLeaderboard, TypeExternalPlatform.Android);
        }

        // эта функция вызывается при нажатии на кнопку "Посмотреть мои достижения"
        public void ClickShowMyAchievments() {
            this.Event(Message.PlatformShowMyAchievments, TypeExternalPlatform.Android);
        }

        // эта функция вызывается при нажатии на кнопку "Зарегистрировать достижение"
        public void ClickPlatformReportAchievement() {
            this.Event(Message.PlatformReportAchievement, TypeExternalPlatform.Android, "ACHIEVEMENT_ID_PLACEHOLDER", 100.0d);
        }

        public void ClickGPBuy() {
            // The product id goes to the Bank subscriber. This class's own BankBuyProductId case
            // does nothing with it.
            this.Event(Message.BankBuyProductId, "telrono.tankforce.gold_package_0");
        }

        #region ISubscriber
        public string Description {
            // The getter adds the "[PlatformFactory] " prefix and the setter stores the raw name,
            // so reading the value after setting it gives back the prefixed form.
            get { return "[PlatformFactory] " + name; }
            set { name = value; }
        }

        /// <summary>
        /// Реакция
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parameters"></param>
        public void Reaction(Message message, params object[] parameters) {
            TypeExternalPlatform typePlatform = TypeExternalPlatform.Undefined;
            switch (message) {
                case Message.PlatformLogin:
                    {
                        typePlatform = parameters.Get<TypeExternalPlatform>();
                        Debug.Log("TF: Platform Login " + typePlatform);
                        // A login for a type with no live instance is ignored without any message.
                        if (PlatformExists(typePlatform)) {
                            platforms[typePlatform].Login(); // выполним вход
                        }
                        break;
                    }
                case Message.PlatformUserLoginned: {
                        typePlatform = parameters.Get<TypeExternalPlatform>();
                        Debug.LogError("TF: PlatformUserLoginned: " + typePlatform);
						lastPlatformActive = platforms[typePlatform];
						// Outside battle, SaveToServer first waits for GameData.ServerDataReceived
						// and only then saves the profile. In battle the save is skipped.
						if (!StaticContainer.SceneManager.InBattle) StartCoroutine (SaveToServer ());  // обновить информацию об игроке на сервере
                        break;
                    }
                case Message.PlatformReportLeaderboardScore: {
                        typePlatform = parameters.Get<TypeExternalPlatform>();
                        string id = parameters.Get<string>();
                        int score = parameters.Get<int>();
                        Debug.Log("TF: PlatformReportLeaderboardScore: " + typePlatform);
                        // If there is no instance of the named type, the score is reported only
                        // when the type is AllPlatforms, in which case every live platform gets
                        // it.
                        if (platforms.ContainsKey(typePlatform)) {
                            platforms[typePlatform].ReportLeaderboardScore(id, score);
                        } else if (typePlatform == TypeExternalPlatform.AllPlatforms) {
                            foreach (Platform platform in platforms.Values) {
                                platform.ReportLeaderboardScore(id, score);
                            }
                        }
                        break;
                    }
                case Message.PlatformScreenshotPost: {
                        typePlatform = TypeExternalPlatform.Facebook;
                        string description = parameters.Get<string>();
                        ScreenShot(description ?? "Пробное описание к скриншоту");
                        break;
                    }
                case Message.PlatformShowMyLeaderboard:
                    {
                        typePlatform = parameters.Get<TypeExternalPlatform>();
                        typePlatform = TypeExternalPlatform.Android;
                        Debug.Log("TF: PlatformShowMyLeaderboard: " + typePlatform);
                        if (platforms.ContainsKey(typePlatform)) {
                            platforms[typePlatform].ShowMyLeaderboard();
                        }
                        break;
                    }
                case Message.PlatformShowMyAchievments:
                    {
                        typePlatform = parameters.Get<TypeExternalPlatform>();
                        typePlatform = TypeExternalPlatform.Android;
                        Debug.Log("TF: PlatformShowMyAchievments: " + typePlatform);
                        if (platforms.ContainsKey(typePlatform)) {
                            platforms[typePlatform].ShowMyAchievments();
                        }
                        break;
                    }
                case Message.PlatformReportAchievement:
                    {
                        typePlatform = parameters.Get<TypeExternalPlatform>();
                        string id = parameters.Get<string>();
                        double percentComplete = parameters.Get<double>();
                        Debug.Log("TF: PlatformReportAchievement: " + typePlatform);
                        // This follows the same rule as the score report: an exact instance first,
                        // then a fan-out only for AllPlatforms.
                        if (platforms.ContainsKey(typePlatform)) {
                            platforms[typePlatform].ReportAchievement(id, percentComplete);
                        } else if (typePlatform == TypeExternalPlatform.AllPlatforms) {
                            foreach (Platform platform in platforms.Values) {
                                platform.ReportAchievement(id, percentComplete);
                            }
                        }
                        break;
                    }
                case Message.PlatformInitializationFinished:
                    Debug.Log("TF: PlatformInitializationFinished");
                    // Only the first PlatformInitializationFinished sends AfterWebPlatformDefined.
                    // Later ones only write a log.
                    if (!anyPlatformInitialized) {
                        anyPlatformInitialized = true;
                        Debug.Log("TF: Send(EventId.AfterWebPlatformDefined)");
                        Dispatcher.Send(EventId.AfterWebPlatformDefined, null);
                    }
                    break;
                case Message.ButtonClick: {
                        ButtonKey buttonKey = parameters.Get<ButtonKey>();
                        ButtonMode buttonMode = parameters.Get<ButtonMode>();
                        switch (buttonKey) {
                            case ButtonKey.SocialLogin:

                                Debug.Log("TF: Reaction Button Click FBLogin");

                                // запускаем FB Login
                                if (PlatformExists(TypeExternalPlatform.Facebook)) {
                                    // Sending PlatformLogin through Event instead of calling Login
                                    // lets every subscriber see it. This object handles it in the
                                    // same synchronous call by logging in the Facebook platform.
                                    Event(Message.PlatformLogin, TypeExternalPlatform.Facebook);
                                }

                                break;
                        }
                    }
                    break;
                case Message.BankBuyProductId: {
                        break;
                    }
                case Message.PlatformRegister:
                    break;
            }
        }
        #endregion

        #region ISubscriber
        /// <summary>
        /// Подписчики
        /// </summary>
        private List<ISubscriber> subscribers;
        /// <summary>
        /// The list is created lazily, so Add, Remove and Event all work even before any subscriber
        /// exists.
        /// </summary>
        public List<ISubscriber> Subscribers {
            get {
                if (this.subscribers == null) {
                    this.subscribers = new List<ISubscriber>();
                }
                return this.subscribers;
            }
        }


        /// <summary>
        /// Добавить подписчика
        /// </summary>
        /// <param name="subscriber"></param>
        public void AddSubscriber(ISubscriber subscriber) {
            // A subscriber that is already in the list is ignored, so it never reacts twice to one
            // Event.
            if (Subscribers.Contains(subscriber)) {
                return;
            }
            Subscribers.Add(subscriber);
        }

        /// <summary>
        /// Удалить подписчика
        /// </summary>
        /// <param name="subscriber"></param>
        public void RemoveSubscriber(ISubscriber subscriber) {
            Subscribers.Remove(subscriber);
        }
        #endregion

        // Event
        public void Event(Message message, params object[] _parameters) {
            // Count is read again on each pass, so a subscriber added during a Reaction is reached
            // in the same Event. Removing a subscriber during the loop moves the later ones down
            // by one index.
            for (var i = 0; i < Subscribers.Count; i++) {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        private void OnFinishCallback(Http.Response response, bool result) {
            Debug.LogFormat("TF: OnFinishCallback: {0}, {1}", result, response.Data);
            // CheckBloc(true) on the profile runs only when the save succeeded.
            if (result) {
                RENRELOR.StaticType.Profile.Instance<IProfile>().CheckBloc(true);
            }
        }

        #region JavaScript
        /// <summary>
        /// Установить платформу
        /// </summary>
        /// <param name="platform_js"></param>
        public void SetPlatform(string platform_js) {
            // Enum.Parse is case-sensitive and throws an ArgumentException when the string names
            // no TypeExternalPlatform value.
            TypeExternalPlatform platform = (TypeExternalPlatform)System.Enum.Parse(typeof(TypeExternalPlatform), platform_js);
            Debug.Log("TF: SetPlatform: " + platform);
            switch (platform) {
                case TypeExternalPlatform.Facebook:
                    break;
                case TypeExternalPlatform.Odnoklassniki:
                    break;
                case TypeExternalPlatform.Vkontakte:
                    break;
                case TypeExternalPlatform.Mail:
                    break;
                default:
                    break;
            }
        }
        #endregion

        private IEnumerator SaveToServer() {
            Debug.Log("TF: IEnumeratorSaveToServer!");
            // Yielding null checks the flag again once per frame, and the loop never times out.
            while (!GameData.ServerDataReceived) {
                Debug.Log("TF: PlatformsFactory: while (!GameData.ServerDataReceived) - waiting!", this);
                yield return null;
            }
            Debug.Log("TF: SaveToServer!");
            // The result of the save comes back later through OnFinishCallback, not through this
            // coroutine.
            ProfileInfo.SaveToServer(OnFinishCallback);
            yield return null;
        }
    }
}
