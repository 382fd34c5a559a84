/*
 * The battle on the game server: the id the server gave the battle (BattleEventQueue sets it from
 * the server's answer and sends it back with later events) and the room it is played in. It lives
 * in the battle scene, so each battle starts without an id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class BattleServer : MonoBehaviour, IBattleServer
    {
        private List<ISubscriber> subscribers;

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.BattleServer; }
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
            get { return "[BattleServer] " + name; }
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

        public void Reaction(Message message, params object[] parameters)
        {
        }

        #endregion

        public int BattleID { get; set; }

        public string RoomName
        {
            get { return PhotonNetwork.room == null ? string.Empty : PhotonNetwork.room.Name; }
        }

        private void Awake()
        {
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }
    }
}
