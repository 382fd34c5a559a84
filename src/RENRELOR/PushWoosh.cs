/*
 * Connects the game to the Pushwoosh push-notification SDK and tags the registered device with the
 * player's profile data. Awake keeps the object across scene loads, registers it in
 * StaticContainer and defers Init until the dispatcher raises ServerDataReceived. Start gives the
 * SDK its application code and GCM project number and hooks the registration and payload
 * callbacks. Init posts an applicationOpened event, schedules a local notification and requests
 * registration. A successful registration callback stores the token and hardware id, sets
 * isInitialized and then writes the player tags; SetTag refuses to do this while uninitialized.
 */
#pragma warning disable
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	/// <summary>
	/// PUSH WOOSH
	/// </summary>
	public class PushWoosh : MonoBehaviour, IPushWoosh, ISubscriber
	{
		#region Vars

		/// <summary>
		/// Copied into the SDK in Start, together with gcmProjectNumber.
		/// </summary>
		[SerializeField]
		private string applicationCode = "XXXXX-XXXXX";

		[SerializeField]
		private string gcmProjectNumber = "000000000000";

		private List<ISubscriber> subscribers;

		private string hwidString = string.Empty;
		private string tokenString = string.Empty;
		private string notificationString = "{}";
		/// <summary>
		/// Becomes true only in OnRegisteredForPushNotifications. A failure or
		/// UnregisterForPushNotifications resets it, and SetTag does nothing while it is false.
		/// </summary>
		private bool isInitialized = false;

		#endregion

		#region IStatic interface

		public bool IsEmpty
		{
			get { return false; }
		}

		public StaticType StaticType
		{
			get { return StaticType.PushWoosh; }
		}

		public void SaveInstance()
		{
			StaticContainer.Set( StaticType, this );
		}

		public void DeleteInstance()
		{
			StaticContainer.Set( StaticType, null );
		}

		#endregion

		#region IPushWoosh interface

		public string Description
		{
			get { return "[PushWoosh] " + name; }
			set { name = value; }
		}

		#endregion

		#region ISender interface

		public List<ISubscriber> Subscribers
		{
			get
			{
				if( subscribers == null)
				{
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber( ISubscriber subscriber )
		{
			if( Subscribers.Contains( subscriber ) )
			{
				return;
			}
			Subscribers.Add( subscriber );
		}

		public void RemoveSubscriber( ISubscriber subscriber )
		{
			Subscribers.Remove( subscriber );
		}

		public void Event( Message message, params object[] _parameters )
		{
			for(int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction( message, _parameters );
			}
		}

		public void Reaction( Message message, params object[] parameters )
		{

		}

		#endregion

		public bool IsInitialized
		{
			get { return isInitialized; }
		}

		#region Auxiliary methods

		private void Awake()
		{
			Debug.Log( "TF: PushWoosh.Awake()" );
			DontDestroyOnLoad( this.gameObject );

			// Init is not called here; it runs whenever the dispatcher raises ServerDataReceived.
			Dispatcher.Subscribe( EventId.ServerDataReceived, Init, 3 );
			SaveInstance();
		}

		private void OnDestroy()
		{
			DeleteInstance();
		}

		private void Start()
		{
			Debug.Log( "TF: PushWoosh.Start() -->> " );

			Pushwoosh.ApplicationCode = applicationCode;
			Pushwoosh.GcmProjectNumber = gcmProjectNumber;

			// These callbacks set isInitialized and store the token, the hardware id and the last
			// payload.
			Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
			Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
			Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
		}

		private void Init( EventId id, EventInfo info )
		{
			Debug.Log( "TF: PushWoosh.Init()" );

			var attributes = new Dictionary<string, object> { { "attribute", "value" } };
			Pushwoosh.Instance.PostEvent( "applicationOpened", attributes );

			var userData = new Dictionary<string, string> {
              {"l", "https://www.pushwoosh.com/"},
              {"u", "custom data"}
            };
			// Schedules a local notification carrying the user-data dictionary before registering
			// for remote notifications.
			Pushwoosh.Instance.ScheduleLocalNotification( "Hello, Android!", (long)5, userData );

			RegisterForPushNotifications();
		}

		public void RegisterForPushNotifications()
		{
			Pushwoosh.Instance.RegisterForPushNotifications();
		}

		public void UnregisterForPushNotifications()
		{
			// Local state is cleared before the SDK is asked to unregister, so IsInitialized is
			// false at once.
			tokenString = string.Empty;
			isInitialized = false;
			Pushwoosh.Instance.UnregisterForPushNotifications();
		}

		private void OnRegisteredForPushNotifications( string token )
		{
			isInitialized = true;
			tokenString = token;
			hwidString = Pushwoosh.Instance.HWID;
			// The tags are fetched through a callback and are only logged as JSON.
			Pushwoosh.Instance.GetTags( ( IDictionary<string, object> tags, PushwooshException error ) =>
			{
				string stringTags = PushwooshUtils.DictionaryToJson( tags );
				Debug.Log( "TF: Tags: " + stringTags );
			});

			// Runs just after isInitialized becomes true, so the guard in SetTag passes here.
			SetTag();
		}

		private void OnFailedToRegisteredForPushNotifications( string error )
		{
			// On failure, tokenString holds the error text instead of a token.
			tokenString = "TF: PushWoosh.OnFailedToRegisteredForPushNotifications: Error ocurred while registering to push notifications: \n" + error;
			isInitialized = false;
			Debug.Log( tokenString );
		}

		private void OnPushNotificationsReceived( string payload )
		{
			notificationString = payload;
			Debug.Log( "TF: PushWoosh.OnPushNotificationsReceived: " + notificationString );
		}

		private void SetTag()
		{
			Debug.Log( "TF: PushWoosh.SetTag()" );

			if( !this.IsInitialized )
			{
				Debug.Log( "TF: PushWoosh.SetTag() ERROR; NO INITIALIZED" );
				return;
			}

			// The profile is looked up from StaticContainer for each tag, so a Profile instance
			// must be registered by the time registration succeeds.
			Pushwoosh.Instance.SetStringTag( "playerId", ExtensionMethods.Instance<IProfile>( StaticType.Profile ).ID.ToString() );
			Pushwoosh.Instance.SetIntTag( "playerLevel", ExtensionMethods.Instance<IProfile>( StaticType.Profile ).LevelCalculator.Level );
			Pushwoosh.Instance.SetStringTag( "region", ExtensionMethods.Instance<IProfile>( StaticType.Profile ).Region );
			Pushwoosh.Instance.SetUserId( ExtensionMethods.Instance<IProfile>( StaticType.Profile ).ID.ToString() );
		}

		#endregion
	}
}
