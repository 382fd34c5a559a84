/*
 * A button that, on click, sends a message set in the inspector, carrying a cheat identifier and a
 * float value. In Start it subscribes the UI instance, so clicks are routed there.
 */
using RENRELOR.CONSOLE;
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
    public class CheatButton : MonoBehaviour, ISender
    {
        public string Description { get { return "[CheatButton] " + name; } set { name = value; } }

        List<ISubscriber> subscribers;

        [SerializeField]
        private float value;
        [SerializeField]
        private Message messageOnUse = Message.Cheat;
        [SerializeField]
        private Cheat cheat = Cheat.CameraMode;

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

        /// <summary>
        /// Iterates by index over the live list, calling Reaction on each subscriber in the order
        /// it was added.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        void Start()
        {
            AddSubscriber(StaticType.UI.Instance());
        }

        public void Click()
        {
            // Subscribers receive the parameters in the order cheat, then value, and must read
            // them in that order.
            Event(messageOnUse, cheat, value);
        }
    }
}
