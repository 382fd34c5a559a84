/*
 * The studio's other games shown in the "our games" window, each with the reward for installing
 * it. Choosing one in the window (PlayerActionRequest OurGame with its index) opens its store page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class GamesContainer : MonoBehaviour, IGamesContainer
    {
        [Serializable]
        public class OurGame : IUIOurGame
        {
            [SerializeField]
            private int id;
            [SerializeField]
            private string name = string.Empty;
            [SerializeField]
            private string icon = string.Empty;
            [SerializeField]
            private string bundleID = string.Empty;
            [SerializeField]
            private string url = string.Empty;
            [SerializeField]
            private CurrencyValue reward = new CurrencyValue(CurrencyType.Gold, 0);

            public int ID
            {
                get { return id; }
            }

            public string Name
            {
                get { return name; }
            }

            public Sprite Sprite
            {
                get { return icon.LoadSprite(true); }
            }

            public Status Status
            {
                get { return Status.Unlocked; }
            }

            public string BundleID
            {
                get { return bundleID; }
            }

            public CurrencyValue Reward
            {
                get { return reward; }
            }

            public string Url
            {
                get { return url; }
            }
        }

        [SerializeField]
        private OurGame[] games = new OurGame[0];

        private List<ISubscriber> subscribers;

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.GamesContainer; }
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
            get { return "[GamesContainer] " + name; }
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

        public IUIOurGame[] Games
        {
            get { return games; }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            if (message != Message.PlayerActionRequest || parameters.Get<PlayerActionRequest>(0) != PlayerActionRequest.OurGame)
            {
                return;
            }
            int index = parameters.Get<int>(0);
            if (index >= 0 && index < games.Length && !string.IsNullOrEmpty(games[index].Url))
            {
                Application.OpenURL(games[index].Url);
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void Start()
        {
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);
            DeleteInstance();
        }
    }
}
