/*
 * Tracks daily login awards from server data and requests the daily reward once the daily bonus
 * window closes. It listens to the UI, data container and profile, and sends its own DataRequest
 * events to the UI and data handler registered in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class Rewards : MonoBehaviour, IRewards, ISubscriber, ISender
    {
        private IUIDailyAwards dailyAwards;
        [SerializeField]
        private bool sendRequestOnCloseWindow = true;

        private List<ISubscriber> subscribers;

        public IUIDailyAwards DailyRewards
        {
            get
            {
                return dailyAwards;
            }
        }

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
            // Duplicates are ignored, so each subscriber receives an event once.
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

        public string Description
        {
            get
            {
                return "[Rewards] " + base.name;
            }
            set
            {
                base.name = value;
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ServerDataReceived:
                    switch (parameters.Get<ServerDataType>(0))
                    {
                        case ServerDataType.BonusesData:
                            // A new DailyAwards object replaces the previous one on each bonuses
                            // update.
                            dailyAwards = new DailyAwards(parameters.Get<IUIDailyBonus[]>(0));
                            break;
                        case ServerDataType.ProfileData:
                            // Relies on BonusesData having arrived first, since dailyAwards stays
                            // null until then.
                            dailyAwards.SetIndex(parameters.Get<int>(0));
                            dailyAwards.Obtained = sendRequestOnCloseWindow && parameters.Get<bool>(0);
                            break;
                    }
                    break;
                case Message.WindowClosed:
                    if (sendRequestOnCloseWindow && parameters.Get<PSYWindow>(0) == PSYWindow.DailyBonus)
                        Event(Message.DataRequest, new object[] { DataType.Server, DataKey.GetDaily });
                    break;
            }
        }

        private void Start()
        {
            // Joins three services as a listener and then registers the UI and data handler as
            // listeners of this object; OnDestroy removes this object from the three services.
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
            ExtensionMethods.AddSubscriber(StaticType.DataContainer, this);
            ExtensionMethods.AddSubscriber(StaticType.Profile, this);
            AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
            AddSubscriber(ExtensionMethods.Instance(StaticType.DataHandler));
        }

        private void OnDestroy()
        {
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);
            ExtensionMethods.RemoveSubscriber(StaticType.DataContainer, this);
            ExtensionMethods.RemoveSubscriber(StaticType.Profile, this);
        }
    }
}
