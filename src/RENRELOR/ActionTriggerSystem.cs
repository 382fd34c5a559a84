/*
 * Persistent message hub registered in StaticContainer as the trigger system. Triggers call
 * TriggerApplied, which forwards the message and its parameters to every subscriber in
 * subscription order. Awake registers it and keeps it across scene loads, and OnDestroy clears the
 * registration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR {
    public class ActionTriggerSystem : MonoBehaviour, ITriggerSystem {
        List<ISubscriber> subscribers = null;

        public bool IsEmpty {
            get { return false; }
        }

        public StaticType StaticType {
            get { return StaticType.TriggerSystem; }
        }

        public void SaveInstance() {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance() {
            StaticContainer.Set(StaticType, null);
        }

        public string Description {
            get { return "[TriggerSystem] " + name; }
            // The setter renames the GameObject, and the getter prefixes that name.
            set { name = value; }
        }

        /// <summary>
        /// Created on first access; AddSubscriber skips a subscriber already in the list, so each
        /// one is called once per event.
        /// </summary>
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

        public void Event(Message message, params object[] parameters) {
            for (int i = 0; i < Subscribers.Count; i++) {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        /// <summary>
        /// Empty, so messages sent to the hub itself are ignored.
        /// </summary>
        public void Reaction(Message message, params object[] parameters) {
            
        }

        void Awake() {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        void OnDestroy() {
            DeleteInstance();
        }

        public void TriggerApplied(Message message, params object[] parameters)
        {
            Event(message, parameters);
        }
    }
}
