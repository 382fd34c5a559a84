/*
 * Wraps the Tapjoy SDK as a persistent service registered in StaticContainer. Awake subscribes
 * Init to the server-data event, and Init instantiates the Tapjoy prefab from Resources, connects
 * and hooks the connect callbacks. A successful connect sets the player ID and creates and
 * requests the "Bank" placement; a failed one retries after 2 seconds through the same handler,
 * repeating until a connect succeeds. IsTapjoyInitialized reports ready only when that placement
 * exists, the SDK is connected and content is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapjoyUnity;
using TapjoyUnity.Internal;

namespace RENRELOR {
    public class TapJoy : MonoBehaviour, ITapJoy {
        List<ISubscriber> subscribers = null;
        TapjoyComponent tapjoy;
        
        public bool IsEmpty {
            get { return false; }
        }

        public StaticType StaticType {
            get { return StaticType.TapJoy; }
        }

        public void SaveInstance() {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance() {
            StaticContainer.Set(StaticType, null);
        }

        public string Description {
            get { return "[TapJoy] " + name; }
            set { name = value; }
        }
        
        public List<ISubscriber> Subscribers {
            get {
                if (subscribers == null) {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber) {
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber) {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] _parameters) {
            for (int i = 0; i < Subscribers.Count; i++) {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters) {
            
        }

        /// <summary>
        /// Set at the end of a completed Init so the prefab is not instantiated and callbacks are
        /// not hooked twice; if the prefab instance is null it stays false and a later Init tries
        /// again.
        /// </summary>
        bool isInitialized = false;
        public bool IsTapjoyeble {
            get {
                return GameData.isTapJoyEnabled;
            }
        }
        public bool IsTapjoyInitialized {
            get {
                // Logs each readiness condition separately before returning their combination.
                Debug.LogFormat("TF: TapJoy: BankPlacement != null: {0}, Tapjoy.IsConnected {1}, BankPlacement.IsContentReady(): {2}"
                    , BankPlacement != null, Tapjoy.IsConnected, BankPlacement != null && BankPlacement.IsContentReady());
                Debug.LogFormat("TF: IsTapjoyInitialized: {0}", BankPlacement != null && Tapjoy.IsConnected && BankPlacement.IsContentReady());
                return BankPlacement != null && Tapjoy.IsConnected && BankPlacement.IsContentReady();
            }
        }

        public TJPlacement BankPlacement { get; private set; }

        void Awake() {
            DontDestroyOnLoad(this);
            SaveInstance();
            Dispatcher.Subscribe(EventId.ServerDataReceived, Init, 3);
        }

        void Start() {
            if (Application.platform == RuntimePlatform.Android) {
                AndroidJNI.AttachCurrentThread();
            }
        }

        IEnumerator DoReconnect() {
            yield return new WaitForSeconds(2f);
            Debug.Log("TF: Retrying to connect TapJoy");
            // The outcome arrives through the OnConnectSuccess or OnConnectFailure handlers hooked
            // in Init.
            Tapjoy.Connect();
        }

        void HandleTapjoyConnectSuccess() {
            Debug.Log("TF: TapJoy connect success");
            Tapjoy.SetUserID(ProfileInfo.playerId.ToString());
            RequestContent();            
        }

        void HandleTapjoyConnectFailed() {
            Debug.Log("TF: Tapjoy connect failed!!!");            
            StartCoroutine(DoReconnect());
        }

        void InstantiateTapjoy() {
            Debug.Log("TF: Instantiating TapJoy");
            TapjoyComponent tapPref = Resources.Load<TapjoyComponent>("Common/TapjoyUnity");
            // Logs only whether each key is set, never the key itself.
            Debug.Log("TF: AndroidSettings.SdkKey set: " + !string.IsNullOrEmpty(tapPref.settings.AndroidSettings.SdkKey));
            Debug.Log("TF: AndroidSettings.PushKey set: " + !string.IsNullOrEmpty(tapPref.settings.AndroidSettings.PushKey));
            Debug.Log("TF: IosSettings.SdkKey set: " + !string.IsNullOrEmpty(tapPref.settings.IosSettings.SdkKey));
            this.tapjoy = Instantiate(tapPref);
            this.tapjoy.name = "TapjoyUnity";
            DontDestroyOnLoad(this.tapjoy);
        }
        public void Init(EventId id, EventInfo info) {
            Debug.Log("TF: TapJoy.Init()");
            // Gingerbread devices and repeat calls skip setup and only check the connection.
            if (GameData.isAndroidGingerBread || isInitialized) {
                TrySendTapjoyEngagement();
                return;
            }
            InstantiateTapjoy();
            if (tapjoy == null) return;
            if (!Tapjoy.IsConnected) {
                Tapjoy.Connect();
            }

            Tapjoy.OnConnectSuccess += HandleTapjoyConnectSuccess;
            Tapjoy.OnConnectSuccess += TrySendTapjoyEngagement;
            Tapjoy.OnConnectFailure += HandleTapjoyConnectFailed;

            // Whenever any placement shows content, the Bank placement requests fresh content so
            // it is ready again.
            TJPlacement.OnContentShow += (placement) => {
                BankPlacement.RequestContent();
            };
            isInitialized = true;
        }
        
        /// <summary>
        /// Does nothing unless TapJoy is enabled in GameData and the SDK is disconnected. In that
        /// case it stops every coroutine on this component, including a pending reconnect, starts
        /// one new reconnect and re-hooks itself on OnConnectSuccess.
        /// </summary>
        public void TrySendTapjoyEngagement() {
            if (!IsTapjoyeble) return;
            if (Tapjoy.IsConnected == false) {
                StopAllCoroutines();
                StartCoroutine(DoReconnect());
                // Removing before adding keeps repeated calls from stacking extra subscriptions.
                Tapjoy.OnConnectSuccess -= TrySendTapjoyEngagement;
                Tapjoy.OnConnectSuccess += TrySendTapjoyEngagement;
                return;
            }
        }

        void RequestContent() {
            // The placement is created once and reused; every successful connect requests its
            // content again.
            if(BankPlacement == null) {
                Debug.Log("TF: Creating TapJoy Placement");
                BankPlacement = TJPlacement.CreatePlacement("Bank");
            }

            Debug.Log("TF: Requesting TapJoy placement content");
            BankPlacement.RequestContent();
        }

        /// <summary>
        /// Forwards the purchase to the SDK; campaignId defaults to null.
        /// </summary>
        public void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null) {
            Tapjoy.TrackPurchase(productId, currencyCode, productPrice, campaignId);
        }
    }
}
