/*
 * The attribution-analytics service (AppsFlyer). There is no analytics service here: an event is
 * only written to the log.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class AppsFlyerImpl : MonoBehaviour, IAppsFlyerImpl
    {
        private List<ISubscriber> subscribers;

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.AppsFlyerImpl; }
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
            get { return "[AppsFlyerImpl] " + name; }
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

        public void Reaction(Message message, params object[] parameters)
        {
        }

        #endregion

        public void TrackRichEvent(string eventName, Dictionary<string, string> eventValues)
        {
            Debug.Log(Description + " " + eventName + " " + (eventValues == null ? string.Empty : eventValues.DebugString(", ")));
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
}
