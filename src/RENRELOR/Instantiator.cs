/*
 * Puts a copy of its prefab under itself when it starts, then tells its subscribers
 * (Message.Instantiated). Without a prefab it is ready at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class Instantiator : MonoBehaviour, ISender
    {
        [SerializeField]
        private GameObject prefab;

        private readonly List<ISubscriber> subscribers = new List<ISubscriber>();

        public bool Instantiated { get; private set; }

        public string Description { get { return "[Instantiator] " + name; } set { name = value; } }

        public List<ISubscriber> Subscribers { get { return subscribers; } }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (!subscribers.Contains(subscriber))
            {
                subscribers.Add(subscriber);
            }
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            foreach (ISubscriber subscriber in subscribers.ToArray())
            {
                subscriber.Reaction(message, parameters);
            }
        }

        private void Start()
        {
            if (prefab != null)
            {
                Instantiate(prefab, transform);
            }
            Instantiated = true;
            Event(Message.Instantiated);
        }
    }
}
