/*
 * A UI item that acts as a message sender: it keeps its own subscriber list and forwards each
 * message, with its parameters, to every subscriber in turn.
 */
using System.Collections.Generic;
using UnityEngine;

    namespace RENRELOR.UI
    {
        public class ItemButton : ItemUI, ISender
    {
        [SerializeField] private string text = "Chat Text 0";

        /// <summary>
        /// Left null until Subscribers is first read, which then creates the list.
        /// </summary>
        List<ISubscriber> subscribers;

        public string Description { get { return "[MasterController]" + name; } set { name = value; } }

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

        /// <summary>
        /// Ignores a subscriber that is already in the list, so one registration means one Reaction
        /// per event.
        /// </summary>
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

        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        public void Click()
        {
        }

    }
}
