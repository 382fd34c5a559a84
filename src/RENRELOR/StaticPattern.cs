/*
 * Registers itself in StaticContainer under StaticType.UI and keeps a list of subscribers that
 * Event notifies in order. The list is created on first access and duplicates are refused. Its own
 * Reaction ignores incoming messages.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class StaticPattern : IStatic
    {
        private List<ISubscriber> subscribers;
        #region Static
        public bool IsEmpty { get { return false; } }

        public StaticType StaticType { get { return StaticType.UI; } }

        public void SaveInstance() { StaticContainer.Set(this.StaticType, this); }

        public void DeleteInstance() { StaticContainer.Set(this.StaticType, null); }
        #endregion Static
        #region Description 
        public string Description { get { return "[StaticPattern] "; } set { } }

        #endregion Description
        #region Subscribers
        /// <summary>
        /// Creates the list on first read, so callers never see null.
        /// </summary>
        public List<ISubscriber> Subscribers { get { if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; } }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Adding the same subscriber twice leaves one entry, so it is not notified twice per
            // event.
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
            // Passes the same message and parameters to each subscriber in the order they were
            // added.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }

        }

        public void Reaction(Message message, params object[] parameters)
        {
        }
        #endregion Subscribers
    }
}
