/*
 * Handles login, registration and password recovery by email and password. UI messages become
 * DataRequest events carrying an email/password dictionary for the server, and DataResponse
 * messages become notifications, follow-up events and a profile save. Start makes it a subscriber
 * of the UI and DataHandler statics, and registers ScreenLocker, UI, DataHandler and Profile as
 * receivers of its own events. After a successful login, SaveToServer waits until a DataInited
 * message has arrived, then saves the profile and announces PlatformUserLoginned for the Mail
 * platform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR {

    public class EMail : MonoBehaviour, ISender, ISubscriber {

        /// <summary>
        /// Set only by a DataInited message; SaveToServer polls it before it saves anything.
        /// </summary>
        bool dataInited;

        private void Start()
        {
            // Subscribes to these two statics so their messages reach Reaction; OnDestroy removes
            // both subscriptions.
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
            ExtensionMethods.AddSubscriber(StaticType.DataHandler, this);
            // These four receive every Event this object raises, in the order they are added here.
            AddSubscriber(StaticType.ScreenLocker.Instance());
            AddSubscriber(StaticType.UI.Instance());
            AddSubscriber(StaticType.DataHandler.Instance());
            AddSubscriber(StaticType.Profile.Instance());
        }

        /// <summary>
        /// The setter renames the GameObject; the getter adds the "[EMail] " prefix to that name.
        /// </summary>
        public string Description { get { return "[EMail] " + name; } set { name = value; } }

        List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers { get { return subscribers = subscribers ?? new List<ISubscriber>(); } }
        /// <summary>
        /// A duplicate subscriber is ignored, so each subscriber gets one Reaction call per Event.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber) {
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber) {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Calls each subscriber's Reaction synchronously, in list order, with the same parameter
        /// array.
        /// </summary>
        public void Event(Message message, params object[] _parameters) {
            for (int i = 0; i < Subscribers.Count; i++) {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {

            TypeExternalPlatform platform = TypeExternalPlatform.Undefined;
            switch (message) {

                case Message.PlatformLogin:

                    platform = parameters.Get<TypeExternalPlatform>(0);
                    // Login requests for any platform other than Mail are ignored here.
                    if (platform != TypeExternalPlatform.Mail) return;

                        // Forwards the credentials as a server DataRequest keyed Login; the reply
                        // comes back as a DataResponse handled below.
                        Dictionary<string, string> loginParameters = new Dictionary<string, string>();
                        loginParameters.Add("email", parameters.Get<string>(0));
                        loginParameters.Add("password", parameters.Get<string>(1));

                        Event(Message.DataRequest, DataType.Server, DataKey.Login, loginParameters);

                    break;

                case Message.PlatformRegister:

                    platform = parameters.Get<TypeExternalPlatform>(0);
                    // Registration for any other platform is ignored, as with login.
                    if (platform != TypeExternalPlatform.Mail) return;

                        Dictionary<string, string> registerParameters = new Dictionary<string, string>();
                        registerParameters.Add("email", parameters.Get<string>(0));
                        registerParameters.Add("password", parameters.Get<string>(1));

                        Event(Message.DataRequest, DataType.Server, DataKey.Register, registerParameters);

                    break;

                // Password recovery has no platform check; it sends only the email to the server
                // under RecoverPassForEmail.
                case Message.RequestPassRecoveryFromEmail:

                    Dictionary<string, string> recoverRequestParameters = new Dictionary<string, string>();
                    recoverRequestParameters.Add("email", parameters.Get<string>(0));

                    Event(
                        Message.DataRequest, 
                        DataType.Server, 
                        DataKey.RecoverPassForEmail, 
                        recoverRequestParameters);

                    break;

                // Server replies are dispatched on the DataKey they carry; responses with other
                // keys fall through with no effect.
                case Message.DataResponse:

                    DataType type = parameters.Get<DataType>(0);

                    switch (parameters.Get<DataKey>(0)) {
                        case DataKey.Login:
                            // On success it flags AfterWebPlatformDefinedSended in social
                            // settings, sends AfterWebPlatformDefined through Dispatcher, then
                            // starts the profile save; a failure is only logged.
                            bool success = parameters.Get<bool>(0);
                            if (success)
                            {
                                ExtensionMethods.Instance<ISocialSettings>(StaticType.SocialSettings).AfterWebPlatformDefinedSended = true;
                                Dispatcher.Send(EventId.AfterWebPlatformDefined);
                                StartCoroutine(SaveToServer());
                            }
                            else
                                Debug.Log("TF: Message.DataResponse  Mail LOGIN FALSE " + parameters);
                            break;

                        case DataKey.Register:
                            // Logs the profile's current email and confirmation state before the
                            // response is checked.
                            Debug.Log(ExtensionMethods.Instance<IProfile>(StaticType.Profile).PlayerEmail + "; " + ExtensionMethods.Instance<IProfile>(StaticType.Profile).PlayerEmailConfirmed);
                            bool ok = parameters.Get<bool>(0);
                            // On success the UI gets a notification message box with the
                            // localization key, plus SentConfirmationRequestByEmail; on failure it
                            // gets RegistrationByEmailRejected.
                            if (ok)
                            {
                                Debug.Log("TF: Message.DataResponse  Mail Register TRUE " + parameters);

                                Event(Message.MessageBox, MessageBoxType.Notification, string.Empty, "UI_RegConfirmationSended");
                                Event(Message.SentConfirmationRequestByEmail);

                            }
                            else
                            {
                                Debug.Log("TF: Message.DataResponse  Mail Register FALSE " + parameters);
                                Event(Message.RegistrationByEmailRejected);
                            }
                            break;

                        case DataKey.RecoverPassForEmail:
                            // Only a successful recovery produces a notification; a failed one is
                            // silent.
                            if (parameters.Get<bool>(0))
                                Event(Message.MessageBox, MessageBoxType.Notification, string.Empty, "UI_PassRecoverySended");
                            break;
                    }
                    break;

                case Message.DataInited:
                    dataInited = true;
                    break;
            }
        }

        /// <summary>
        /// Yields one frame at a time until DataInited has been received. If that message never
        /// arrives, no save happens and PlatformUserLoginned is never raised.
        /// </summary>
        IEnumerator SaveToServer()
        {
            while (!dataInited)
                yield return null;

            ProfileInfo.SaveToServer((response, result) => OnFinishCallback(response, result));
        }

        void OnFinishCallback(Http.Response response, bool result)
        {
            // Raised whatever the save result, so the login is announced even when the save
            // reports false.
            Event(Message.PlatformUserLoginned, TypeExternalPlatform.Mail);
        }

        #region IUnityMethods
        private void OnDestroy() {
            ExtensionMethods.RemoveSubscriber(StaticType.DataHandler, this);
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);
        }
        #endregion
    }
}
