/*
 * Routes data requests to transfer objects keyed by DataKey and passes their responses on to its
 * own subscribers. On the first Send, Init loads every LocalDataTransfer and ServerDataTransfer
 * asset from Resources, indexes them by key and subscribes this handler to each, so the transfers'
 * DataResponse messages come back through Reaction. Server-typed requests that arrive through
 * Reaction go to Send, which packs the loose parameters into int, string and object dictionaries
 * for the chosen transfer. Server-typed responses are rebroadcast to subscribers after a
 * half-second delay.
 */
using Photon;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class DataHandler : MonoBehaviour, IDataHandler
    {
        #region Fields

        /// <summary>
        /// When set in the inspector, Send logs the shape it chose and the full parameter list.
        /// </summary>
        [SerializeField]
        private bool debug;

        /// <summary>
        /// Resources folder root; Init appends LocalTransfers/ and ServerTransfers/ to it.
        /// </summary>
        [SerializeField]
        private string path = "Entities/DataTransfers/";

        private LocalDataTransfer[] localTransfers;
        private ServerDataTransfer[] serverTransfers;

        /// <summary>
        /// Null until the first Send; Init treats a non-null value as proof that the transfers are
        /// already loaded.
        /// </summary>
        private Dictionary<DataKey, IDataTransfer> tranfersDictionary;

        private List<ISubscriber> subscribers;
        #endregion

        #region Properties

        public string Description
        {
            get
            {
                return "[DataHandler]" + base.name;
            }

            set
            {
                base.name = value;
            }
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

        #endregion

        #region ISubscriber

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (this.Subscribers.Contains(subscriber))
            {
                return;
            }

            this.Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            this.Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion

        #region IStatic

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
                return StaticType.DataHandler;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        #region IReceiver

        /// <summary>
        /// Only messages whose DataType is Server are handled; other data types are ignored here.
        /// Requests go straight to Send with the whole parameter array, while responses are emitted
        /// again through DelayEmulation rather than at once.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.DataRequest:
                    DataType dataType = parameters.Get<DataType>(0);
                    if ((dataType == DataType.Server))
                    {
                        this.Send(parameters.Get<DataKey>(0), parameters);
                    }
                    break;

                case Message.DataResponse:
                    dataType = parameters.Get<DataType>(0);
                    if ((dataType == DataType.Server))
                    {
                        StartCoroutine(DelayEmulation(message, parameters));
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        private void Awake()
        {
            SaveInstance();
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Waits 0.5 seconds and then passes the response on unchanged, so subscribers receive
        /// server responses after a fixed delay.
        /// </summary>
        IEnumerator DelayEmulation(Message message, params object[] parameters)
        {
            yield return new WaitForSeconds(.5f);
            this.Event(message, parameters);
        }

        /// <summary>
        /// Runs only once: later calls return at the null check, so transfers are not loaded or
        /// subscribed to a second time.
        /// </summary>
        private void Init()
        {
            if (tranfersDictionary != null)
            {
                return;
            }

            localTransfers = Resources.LoadAll<LocalDataTransfer>(path + "LocalTransfers/");
            serverTransfers = Resources.LoadAll<ServerDataTransfer>(path + "ServerTransfers/");

            tranfersDictionary = new Dictionary<DataKey, IDataTransfer>();

            // Local transfers are added first, so when both sets use the same DataKey the server
            // transfer overwrites the local one.
            AddToDictionary(localTransfers);
            AddToDictionary(serverTransfers);
        }

        private void AddToDictionary(IDataTransfer[] transfers)
        {
            for (int i = 0; i < transfers.Length; i++)
            {
                tranfersDictionary[transfers[i].DataKey] = transfers[i];
                transfers[i].AddSubscriber(this);
            }
        }

        private void OnDestroy()
        {
            if (tranfersDictionary != null)
            {
                foreach (IDataTransfer transfer in localTransfers) transfer.RemoveSubscriber(this);
                foreach (IDataTransfer transfer in serverTransfers) transfer.RemoveSubscriber(this);
            }

            DeleteInstance();
        }

        /// <summary>
        /// Sends the request to the server or emulator
        /// </summary>
        /// <param name="dataKey">Data key.</param>
        public void Send(DataKey dataKey, object[] parameters)
        {
            this.Init();

            IDataTransfer dataTransfer = null;
            // An unknown key logs an error and nothing is sent.
            if (!tranfersDictionary.TryGetValue(dataKey, out dataTransfer))
            {
                Debug.LogError("TranfersDictionary is not contains " + dataKey, this);
                return;
            }

            // The parameter shape depends on the strings returned by Get<string>(0) and
            // Get<string>(1). With no first string, any Dictionary<string, int> and
            // Dictionary<string, string> found in parameters are used as they are. With a first
            // string but no second, that string becomes the key of a one-entry int dictionary:
            // "gold" with 100 gives {"gold": 100}. With both, the pair becomes a one-entry string
            // dictionary such as {"name": "Tank"}, and the int dictionary stays null.
            string parameter = parameters.Get<string>(0);

            Dictionary<string, int> intDictionary = null;
            Dictionary<string, string> stringDictionary = null;

            if (string.IsNullOrEmpty(parameter))
            {
                if(debug)
                {
                    Debug.Log(this.name + " send as <intDictionary, stringDictionary>() - " + parameter + ": " + parameters.Get<int>(0), this);
                }

                intDictionary = parameters.Get<Dictionary<string, int>>(0);
                stringDictionary = parameters.Get<Dictionary<string, string>>(0);
            }
            else
            {
                string stringParam = parameters.Get<string>(1);

                if (string.IsNullOrEmpty(stringParam))
                {

                    intDictionary = new Dictionary<string, int>();
                    if (debug)
                    {
                        Debug.Log(this.name + " send as <string, int>() - " + parameter + ": " + parameters.Get<int>(0), this);
                    }

                    intDictionary.Add(parameter, parameters.Get<int>(0));
                }
                else
                {
                    if (debug)
                    {
                        Debug.Log(this.name + " send as <string, sting>() - [" + parameter + ":] " + parameters.Get<int>(0), this);
                    }
                    stringDictionary = new Dictionary<string, string>();
                    stringDictionary.Add(parameter, stringParam);
                }
            }
            if (debug)
            {
                Debug.LogWarningFormat("{0} send to server {1}! Parameters: {2}", this.name, dataKey,  parameters.ToStringFull());
            }
            
            // Any Dictionary<string, object> in parameters is forwarded in every shape, together
            // with whichever of the other two dictionaries was filled.
            Dictionary<string, object> otherDictionary = parameters.Get<Dictionary<string, object>>(0);

            dataTransfer.Send(intDictionary, stringDictionary, otherDictionary);
        }
    }
}
