using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR {

    public class DevelopmentData : MonoBehaviour, IDevelopmentData, IStatic, ISender, ISubscriber {

        #region Private Variables

        [SerializeField] private string currentVersion = "3.07";
        [SerializeField] private string commit = "11523";
        [SerializeField] private string photonVersion = "0.1f1";
        [SerializeField] private string dateTime = "03/09/2017 11:35";
        [SerializeField] private float fpsUpdate = 1.0f;
        [SerializeField] private bool debug = true;

        private Rect[] rects = new Rect[6];

        private int frameCountSecond = 0;
        private float currentFPS = 60;

        private float lastTimer;

        private string versionText = string.Empty;
        private string namePlayGame = string.Empty;

        #endregion Private Variables

        #region Implementation of IDevelopmentData

        public string Version {
            get {
                return currentVersion;
            }
        }

        public string PhotonVersion {
            get {
                return (photonVersion + ((Application.isEditor || Debug.isDebugBuild) ? "_ED" : string.Empty));
            }
        }

        public string Platform {
            get {
#if UNITY_EDITOR
                return "editor";
#elif UNITY_ANDROID
                return "android";
#elif UNITY_STANDALONE_WIN
                return "pc";
#else
                return "undefiened";
#endif
            }
        }

        #endregion Implementation of IDevelopmentData

        #region Static

        public bool IsEmpty {
            get {
                return false;
            }
        }

        public StaticType StaticType {
            get {
                return StaticType.DevelopmentData;
            }
        }

        public void SaveInstance() {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance() {
            StaticContainer.Set(StaticType, null);
        }

        #endregion Static

        #region ISender

        public string Description {
            get {
                return "[DevelopmentData] " + name;
            }
            set {
                name = value;
            }
        }

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers {
            get {
                if (subscribers == null) {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber) {
            if (Subscribers.Contains(subscriber)) {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber) {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters) {
            for (int i = 0; i < Subscribers.Count; i++) {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion ISender

        #region ISubscriber

        public void Reaction(Message message, params object[] parameters) {
            switch (message) {
                case Message.AnyKeyPressed:
                    PSYGUI.ClearDebug();
                    SendVersion();
                    break;

                default:
                    break;
            }
        }

        #endregion ISubscriber

        #region MonoBehaviour

        public bool DebugOn {
            get {
                return debug;
            }
        }

        public float FPS {
            get {
                return currentFPS;
            }
        }

        void Awake() {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        void Start() {
            if (!Application.isEditor) {
                debug = Debug.isDebugBuild;
            }

            StaticType.UI.AddSubscriber(this);

            StartCoroutine(Calc(fpsUpdate));
            SendVersion();
        }

        private void SendVersion() {
            versionText = $"{currentVersion}.{commit}({Platform.ToUpper()})";

            if (!commit.IsNullOrEmpty()) {
                PSYGUI.Debug(StaticType.ServerList.Instance<IServerList>().ShortServerName, versionText, true);
            }

            if (debug) {
                PSYGUI.Debug("CPU", SystemInfo.processorType + " x" + SystemInfo.processorCount + " " + SystemInfo.processorFrequency + "Hz", false);
                PSYGUI.Debug("RAM", SystemInfo.systemMemorySize + " Mb", false);
                PSYGUI.Debug("VGA", SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsMemorySize + " Mb", false);
                PSYGUI.Debug("DATE", dateTime, false);
            }
        }

        void Update() {
            frameCountSecond++;
        }

        private IEnumerator Calc(float t) {
            while (true) {
                float time = Time.time - lastTimer;
                lastTimer = Time.time;
                currentFPS = frameCountSecond / time;
                currentFPS = currentFPS.Round(2);

                if (debug) {
                    PSYGUI.Debug("FPS", currentFPS.ToString(), false);
                    if (PhotonNetwork.connectionState == ConnectionState.Connected) {
                        PSYGUI.Debug("PING:", PhotonNetwork.GetPing(), false);
                    }
                }

                frameCountSecond = 0;

                if (Social.localUser != null && Social.localUser.authenticated) {
                    namePlayGame = Social.localUser.userName;
                }

                yield return new WaitForSeconds(t);
            }
        }

        void OnDestroy() {
            DeleteInstance();
            StaticType.UI.RemoveSubscriber(this);
        }

        #endregion MonoBehaviour

    }
}
