/*
 * Counts app launches in PlayerPrefs and sends a one-time "player_retension" event through
 * AppsFlyer. The event goes out once the launch count is above 2 and the profile level is above 4.
 * Awake registers the component in StaticContainer and keeps it across scene loads. Start
 * increments the counter and subscribes to profile updates. Each ProfileUpdated message repeats
 * the check until the event has been sent. The class also relays events to its own subscribers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
    public class Analytics : MonoBehaviour, IAnalytics, IStatic, ISender, ISubscriber
    {
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.Analytics; } }
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public string Description
        {
            get { return "[Analytics] " + name; }
            set { name = value; }
        }

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }

        public void Reaction(Message message, params System.Object[] parameters)
        {
            // The profile's id is known once the profile is read.
            if (message == Message.ProfileUpdated)
                CheckRetension(PlayerPrefs.GetInt("Retension", 0));
        }

        private void Awake()
        {
            SaveInstance();
            // Keeps this object across scene loads, so the launch count is incremented once per
            // run rather than per scene.
            DontDestroyOnLoad(this);
        }

        void Start()
        {
            // The first launch stores 1, the second stores 2, and so on; the value persists
            // between sessions.
            int enters = PlayerPrefs.GetInt("Retension", 0) + 1;
            PlayerPrefs.SetInt("Retension", enters);
            StaticType.Profile.AddSubscriber(this);
        }

        /// <summary>
        /// Example: at 3 launches and level 5, the event is sent and RetensionSended is set to 1,
        /// which blocks every later send. At 2 launches, or at level 4, nothing happens.
        /// </summary>
        void CheckRetension(int enters)
        {
            bool sended = PlayerPrefs.GetInt("RetensionSended", 0) == 1;
            if (sended)
                return;
            if (enters <= 2)
                return;
            if (StaticType.Profile.Instance<IProfile>().LevelCalculator.Level <= 4)
                return;

            StaticType.AppsFlyerImpl.Instance<IAppsFlyerImpl>().TrackRichEvent("player_retension", new Dictionary<string, string>()
            {
                {"player_id", RENRELOR.StaticType.Profile.Instance<IProfile>().ID.ToString() },
            });
            PlayerPrefs.SetInt("RetensionSended", 1);
        }
    }
}
