/*
 * Relays chat shortcut clicks to the chat. Once the instantiator has its content ready, the panel
 * subscribes to every sender among its children. It then re-sends each ChatButtonClick as a Say
 * message with the same parameters. A coroutine polls for the ChatController and adds it as a
 * subscriber, so Say reaches the chat only after the chat has been found.
 */
using RENRELOR.NET;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RENRELOR.UI
{
    public class ChatButtonsPanel : MonoBehaviour, ISubscriber, ISender
    {
        [SerializeField]
        private Instantiator instantiator;

        /// <summary>
        /// Created on the first read of Subscribers; AddSubscriber skips duplicates, so each
        /// subscriber gets one Reaction per event.
        /// </summary>
        List<ISubscriber> subscribers;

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

        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        public string Description { get { return "[ChatButtonsPanel]" + name; } set { name = value; } }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Instantiated:
                    Subscribe();
                    break;
                case Message.ChatButtonClick:
                    this.Event(Message.Say, parameters);
                    break;
            }
        }

        /// <summary>
        /// If the instantiator has not finished, the panel waits for its Instantiated message, and
        /// Reaction then calls Subscribe.
        /// </summary>
        void Start()
        {
            if (instantiator.Instantiated)
            {
                Subscribe();
            }
            else
            {
                instantiator.AddSubscriber(this);
            }
            StartCoroutine(WaitForChatController());
        }

        IEnumerator WaitForChatController()
        {
            ChatController chat = null;
            while (chat == null)
            {
                chat = FindObjectOfType<ChatController>();
                // The wait also runs after a successful find, so the chat joins 0.1 seconds later,
                // and Say events raised before then reach no chat.
                yield return new WaitForSeconds(0.1f);
            }
            this.AddSubscriber(chat);
            yield break;
        }

        void Subscribe()
        {
            // The search includes this panel's own GameObject, so the panel subscribes to itself;
            // its own Say events reach Reaction, which ignores them.
            foreach (ISender sender in GetComponentsInChildren<ISender>())
            {
                sender.AddSubscriber(this);
            }
            instantiator.RemoveSubscriber(this);
        }
    }
}
