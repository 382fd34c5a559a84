/*
 * A ScriptableObject asset that describes one server request: its path, its DataKey, and how the
 * reply is delivered. Send creates an Http request on path, adds the int and string parameters as
 * form fields, stores all three dictionaries and starts the request asynchronously. Both callbacks
 * go through CommonCallback, which raises Message.DataResponse to the subscribers with the stored
 * dictionaries attached. On failure the asset may also show a message box, depending on the server
 * error and the critical flag.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace RENRELOR
{
    [CreateAssetMenu(menuName = "RENRELOR/ServerDataTransfer")]
    public class ServerDataTransfer : ScriptableObject, IDataTransfer, ISender
    {
        [SerializeField]
        private DataKey dataKey;
        /// <summary>
        /// When false, only the nickname error still shows a dialog on failure.
        /// </summary>
        [SerializeField]
        private bool critical = true;
        [SerializeField]
        protected string path = string.Empty;
        [SerializeField]
		private bool sendFullData;

        [SerializeField]
        protected ResponceParcer parcer;

		private List<ISubscriber> subscribers;

        /// <summary>
        /// These hold the parameters of the latest Send only, and are passed back with its
        /// response.
        /// </summary>
        private Dictionary<string, int>    intParameters;
        private Dictionary<string, string> stringParameters;
        private Dictionary<string, object> objectParameters;
             
        public DataKey DataKey { get { return dataKey; } }

        /// <summary>
        /// The setter discards the value; the description always comes from path.
        /// </summary>
        public string Description { get { return "[ServerDataTransfer] " + path; } set { } }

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

        public void Send(
            Dictionary<string, int>    intParameters    = null,
            Dictionary<string, string> stringParameters = null,
            Dictionary<string, object> objectParameters = null)
        {   
            Http.Request request = Http.Manager.Instance().CreateRequest(path);

            // objectParameters is not added to the form; it is only stored and returned with the
            // response.
            this.intParameters    = intParameters;
            this.stringParameters = stringParameters;
            this.objectParameters = objectParameters;

            if (intParameters != null)
            {
                foreach (var pair in intParameters)
                {
                    request.Form.AddField(pair.Key, pair.Value);
                }
            }

            if (stringParameters != null)
            {
                foreach (var pair in stringParameters)
                {
                    request.Form.AddField(pair.Key, pair.Value);
                }
            }

            // The call does not wait; SuccessCallback or FailCallback runs later.
            Http.Manager.StartAsyncRequest(request, SuccessCallback, FailCallback);
        }

        protected virtual void SuccessCallback(Http.Response result) { CommonCallback(result, true); }

        protected virtual void FailCallback(Http.Response result)
        {
            // Subscribers hear of the failure before any dialog is shown.
            CommonCallback(result, false);

            if (result.HaveErrors)
            {
                Debug.LogErrorFormat("Error on response: '{0}', IsNetwork '{1}', Code '{2}'", result.error, result.IsNetworkError, result.HttpStatusCode);

                Http.Error error = result.ServerError;

                switch (error.ToString())
                {
                    // Shows the nickname dialog whether or not the asset is critical.
                    case "InternalInvalidNickname":
                        {
							StaticContainer.UI.Reaction(Message.MessageBox, MessageBoxType.Notification, "UI_MB_IncorrectNickTitle", "UI_MB_IncorrectNickText", "UI_Ok");
                        } break;

                    default:
                        {
                            if (critical)
                            {
                                // In battle the Disconnect box type is used; elsewhere a plain
                                // Notification. The text is the translated internal-error template
                                // filled with the DataKey and the translated server error.
                                if (StaticContainer.SceneManager.InBattle)
                                {
									StaticContainer.UI.Reaction(Message.MessageBox, MessageBoxType.Disconnect, "UI_MB_ApplicationErrorTitle", string.Format("UI_MB_InternalError".Translate(), "(" + this.DataKey + ")" + result.ServerError.ToString().Translate()), "UI_Ok");
                                }
                                else
                                {
                                    StaticContainer.UI.Reaction(Message.MessageBox, MessageBoxType.Notification, "UI_MB_ApplicationErrorTitle", string.Format("UI_MB_InternalError".Translate(), "(" + this.DataKey + ") " + result.ServerError.ToString().Translate()), "UI_Ok");
                                }
                            }
                        } break;
                }
            }
        }

        protected virtual void CommonCallback(Http.Response response, bool result)
        {
           if (sendFullData)
            {
                // Parameter order for subscribers: DataType.Server, dataKey, success flag,
                // payload, then the three dictionaries, any of which may be null.
                Event(Message.DataResponse, DataType.Server, dataKey, result, response.Data, intParameters, stringParameters, objectParameters);
            }
            else
            {
				Event(Message.DataResponse, DataType.Server, dataKey, result, parcer.Parce(new JsonPrefs(response.Data)), intParameters, stringParameters, objectParameters);
            }
        }
    }
}
