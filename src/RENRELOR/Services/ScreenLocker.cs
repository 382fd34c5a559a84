/*
 * Locks the screen while the player waits for the server: a request to the server that reaches it
 * (EMail sends its login, registration and recovery requests here) shows the locker, and the
 * server's answer to it hides the locker again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class ScreenLocker : MonoBehaviour, IStatic
    {
        private List<ISubscriber> subscribers;
        private readonly List<DataKey> awaited = new List<DataKey>();

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.ScreenLocker; }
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
            get { return "[ScreenLocker] " + name; }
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

        #endregion

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.DataRequest:
                    if (parameters.Get<DataType>(0) == DataType.Server)
                    {
                        awaited.Add(parameters.Get<DataKey>(0));
                        Event(Message.LockUI, true);
                    }
                    break;

                case Message.DataResponse:
                    if (parameters.Get<DataType>(0) == DataType.Server && awaited.Remove(parameters.Get<DataKey>(0)) && awaited.Count == 0)
                    {
                        Event(Message.LockUI, false);
                    }
                    break;
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void Start()
        {
            ExtensionMethods.AddSubscriber(StaticType.DataHandler, this);
            AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
        }

        private void OnDestroy()
        {
            ExtensionMethods.RemoveSubscriber(StaticType.DataHandler, this);
            DeleteInstance();
        }
    }
}
