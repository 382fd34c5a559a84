/*
 * A ScriptableObject that acts as an in-process sender. It keeps a list of subscribers. Send
 * packages its configured data key with three optional dictionaries into a DataResponse message
 * and hands it to every subscriber through Event.
 */
namespace RENRELOR
{
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(menuName = "RENRELOR/LocalDataTransfer")]
    public class LocalDataTransfer : ScriptableObject, IDataTransfer, ISender
    {
        [SerializeField]
        private DataKey dataKey;
        /// <summary>
        /// Not serialized, so it is created on first access through Subscribers.
        /// </summary>
        private List<ISubscriber> subscribers;

        public DataKey DataKey
        {
            get { return dataKey; }
        }

        public string Description
        {
            get { return "[LocalDataTransfer] "; }
            set { }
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

        /// <summary>
        /// A subscriber that is already present is ignored, so a repeated add does not produce
        /// duplicate reactions.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] _parameters)
        {
            // Count is re-read on every pass, so subscribers added during a reaction are also
            // reached.
            for (int index = 0; index < Subscribers.Count; ++index)
                Subscribers[index].Reaction(message, _parameters);
        }

        public void Send(Dictionary<string,int> intParameters = null, Dictionary<string,string> stringParameters = null, Dictionary<string,object> objectParameters = null)
        {
            Event(Message.DataResponse, DataType.Server, dataKey, true,
                intParameters, stringParameters, objectParameters);
        }
    }
}
