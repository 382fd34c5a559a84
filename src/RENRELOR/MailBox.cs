/*
 * Receives notifications in server data, loads each one's image, asks the UI to lay out a
 * Notification window for each, and reports the player's button choice back to the server.
 * ServerDataReceived creates notifications for ids it has not seen before and hands them to the
 * NotificationLoading coroutine. That coroutine waits for each sprite in turn, queues the
 * notification and then calls CheckNotifications, which sends the queue only once the hangar
 * tutorial is complete. NotificationResult turns a chosen button index into a DataRequest.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

namespace RENRELOR
{
    public class MailBox : MonoBehaviour, IMailBox
    {
        [SerializeField]
        private bool debug;

        /// <summary>
        /// Ids already created. Nothing in this class removes them, so each id is turned into a
        /// notification at most once while this object lives.
        /// </summary>
        private List<int> notificationsInProcess;
        /// <summary>
        /// Notifications whose images have loaded and that are waiting to be shown. The list stays
        /// null until the first load runs.
        /// </summary>
        private List<IUINotification> notifications;

        public MailBox()
        { }
        
        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.MailBox;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public string Description
        {
            get
            {
                return "[MailBox] " + name;
            }
            set
            {
                name = value;
            }
        }

        private List<ISubscriber> subscribers;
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
            switch (message)
            {
                case Message.NotificationResult:
                    IUINotification notification = parameters.Get<IUINotification>(0);

                    if(notification == null)
                    {
                        return;
                    }

                    // The int parameter is the index of the pressed button, which the notification
                    // maps to an ActionButtonType.
                    ActionButtonType button = notification.Button(parameters.Get<int>(0));

                    // Both values go out as strings: the numeric id and the name of the button's
                    // enum value.
                    Dictionary<string, string> pars = new Dictionary<string, string>()
                    {
                        { "id", notification.ID.ToString() },
                        { "button", button.ToString() }
                    };
                    
                    // Goes to every subscriber, which Start sets up as the UI and the DataHandler.
                    Event(Message.DataRequest, DataType.Server,
                        DataKey.NotificationCallback, pars);
                    break;

                case Message.ServerDataReceived:
                    ServerDataType type = parameters.Get<ServerDataType>(0);

                    if (type != ServerDataType.Notifications)
                    {
                        break;
                    }

                    // Notifications arriving before the hangar tutorial is finished are dropped
                    // without being recorded, so their ids can still be created by a later
                    // delivery.
                    bool isTutorFinished = StaticType.Profile.Instance<IProfile>().HangarTutorialCompleted;

                    if (!isTutorFinished)
                    {
                        break;
                    }

                    List<object> ntfList = parameters.Get<List<object>>(0);

                    if (ntfList == null)
                    {
                        Debug.LogFormat("'{0}' create notification '{1}'", name, "NOTIFICATIONS IS NULL");
                        break;
                    }

                    List<IUINotification> uiNotifications = new List<IUINotification>();

                    if (notificationsInProcess == null)
                    {
                        notificationsInProcess = new List<int>();
                    }

                    for (int i = 0; i < ntfList.Count; i++)
                    {
                        // Each list element must be a Dictionary<string, object>, or the cast
                        // throws.
                        Dictionary<string, object> ntfDictionary = (Dictionary<string, object>)ntfList[i];
                        int id = ntfDictionary.ExtractOrDefault<int>("id");

                        if (notificationsInProcess.Contains(id))
                        {
                            continue;
                        }

                        UINotification ntf = UINotification.Create(id, ntfDictionary);

                        if (debug)
                        {
                            Debug.LogFormat("'{0}' create notification '{1}'", name, ntf.ToString());
                        }

                        uiNotifications.Add(ntf);

                        // The id is recorded before its image loads, so a repeat delivery arriving
                        // during the load is skipped.
                        notificationsInProcess.Add(id);
                    }

                    // Started even for an empty list, in which case it simply ends with a
                    // CheckNotifications call.
                    StartCoroutine(NotificationLoading(uiNotifications));
                    break;
            }
        }

        /// <summary>
        /// Loads images one after another. Each notification is queued only after its own sprite
        /// has arrived.
        /// </summary>
        private IEnumerator NotificationLoading(List<IUINotification> loadingNotifications)
        {
            if (notifications == null)
            {
                notifications = new List<IUINotification>();
            }

            for (int i = 0; i < loadingNotifications.Count; i++)
            {
                IUINotification notification = loadingNotifications[i];

                // The loader is given the notification's SetSprite as its callback. The loop below
                // waits until the notification reports Loaded, and any notifications after it wait
                // too.
                StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().SetSpriteByURL(notification.ImageUri, notification.SetSprite);

                while (!notification.Loaded)
                {
                    yield return null;
                }

                notifications.Add(notification);
            }

            CheckNotifications();
        }

        #region MonoBehaviour

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            // Removes this object only from the UI service's subscribers. The GameData
            // subscription made in Start is not removed here.
            StaticType.UI.RemoveSubscriber(this);
        }

        private void Start()
        {
            // Receives messages from both the UI and GameData services, and broadcasts its own
            // messages to the UI and the DataHandler.
            StaticType.UI.AddSubscriber(this);
            StaticType.GameData.AddSubscriber(this);
            AddSubscriber((ISubscriber)StaticType.UI.Instance());

            AddSubscriber((ISubscriber)StaticType.DataHandler.Instance());
        }

        /// <summary>
        /// Sends one LayoutRequest per queued notification and then empties the queue. If the
        /// tutorial is not finished yet, the queue is kept for a later call, because this method is
        /// public and can be called again.
        /// </summary>
        public void CheckNotifications()
        {
            if (debug)
            {
                Debug.LogFormat("'{0}' CheckNotifications '{1}'",name, notifications != null ? notifications.Count.ToString() : "NULL");
            }

            if (notifications == null)
            {
                return;
            }

            bool isTutorFinished = StaticType.Profile.Instance<IProfile>().HangarTutorialCompleted;

            if (!isTutorFinished)
            {
                return;
            }

            for (int i = 0; i < notifications.Count; i++)
            {
                Event(Message.LayoutRequest, PSYWindow.Notification, notifications[i]);
            }

            notifications.Clear();
        }
        #endregion
    }
}
