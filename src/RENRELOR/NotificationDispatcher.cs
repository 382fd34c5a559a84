/*
 * Keeps a set of configured notifications keyed by type and rebroadcasts their state to the UI as
 * NotificationUpdate. Awake builds the lookup from the serialized list, Start wires in UI and
 * Store messages, and the first ProfileUpdated loads each notification and sets the module
 * notification's progress from the selected vehicle's waiting module. Later messages change state:
 * window appearances hide or show notifications, page changes clear module warnings, and
 * Notification messages set state and record warnings per vehicle id. The module notification
 * tracks the vehicle selected in MainData.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
	public class NotificationDispatcher : MonoBehaviour, INotificationDispatcher
	{
		[SerializeField]
		private List<Notification> notifications = new List<Notification>();
        /// <summary>
        /// Vehicle from the last UnitHangarSelected; the Hangar page uses it to clear warnings and
        /// refresh.
        /// </summary>
        private IUnitHangar selectedUnit;
        private Dictionary<NotificationType, Notification> notifDict = new Dictionary<NotificationType, Notification>();
		/// <summary>
		/// Set by Init so only the first ProfileUpdated initialises the notifications.
		/// </summary>
		private bool profileInited;

		#region IStatic implementation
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
				return StaticType.NotificationDispatcher;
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
		#endregion

		#region ISender implementation
		public string Description
		{
			get
			{
				return "[NotificationDispatcher] " + name;
			}

			set
			{
				name = value;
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
		private List<ISubscriber> subscribers = null;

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
		#endregion

        #region MonoBehaviour methods
        private void Awake()
		{
			// Keeps the dispatcher across scene loads and registers it before any Start looks it
			// up.
			DontDestroyOnLoad(this);
			SaveInstance();
			for (int i = 0; i < notifications.Count; i++)
			{
				notifDict.Add(notifications[i].Type, notifications[i]);
			}
		}

		private void Start()
		{
			// The UI receives NotificationUpdate events, and UI and Store messages reach Reaction.
			AddSubscriber(StaticType.UI.Instance());
			StaticType.UI.Instance().AddSubscriber(this);
            StaticType.Store.Instance().AddSubscriber(this);
        }

		#endregion

        #region Main methods

        /// <summary>
        /// Loads every notification; for Module it sets the clamper from the selected vehicle's
        /// waiting module progress, skipped when no vehicle is selected or no module is waiting.
        /// Other types are only loaded.
        /// </summary>
        private void Init()
		{
			Notification current = null;
			for (int i = 0; i < notifications.Count; i++)
			{
				current = notifications[i];
				current.Load();
				switch (current.Type)
				{
					case NotificationType.Module:
						if(StaticContainer.MainData.SelectedHangarUnit == null)
						{
							break;
						}
						ModuleType module = StaticContainer.MainData.SelectedHangarUnit.WaitingModuleType;
						if (module != ModuleType.Default)
						{
							current.SetClamper(StaticContainer.MainData.SelectedHangarUnit.Modules[module].ProgressTime);
						}
						break;
					case NotificationType.Actions:
						break;
					case NotificationType.Crew:
						break;
					case NotificationType.Tasks:
						break;
				}
			}
			profileInited = true;
		}

		/// <summary>
		/// The type must be configured or the indexer throws. For Module the clamper is recomputed
		/// from the selected vehicle, Zero when no module is waiting. The state changes only when
		/// setState is true; the notification is broadcast either way.
		/// </summary>
		private void ShowNotification(NotificationType type, NotificationState newState = NotificationState.Inactive, bool setState = false)
		{
			Notification current = notifDict[type];
			switch (type)
			{
				case NotificationType.Module:
					if (StaticContainer.MainData.SelectedHangarUnit == null)
					{
						break;
					}
					ModuleType module = StaticContainer.MainData.SelectedHangarUnit.WaitingModuleType;
					current.SetClamper(module == ModuleType.Default ? Clamper.Zero : StaticContainer.MainData.SelectedHangarUnit.Modules[module].ProgressTime);
					break;
			}
			if (setState)
			{
				current.SetState(newState);
			}
			Event(Message.NotificationUpdate, current);
		}

		/// <summary>
		/// Only Module is handled; other types do nothing. The given vehicle's progress is applied
		/// while InProgress, then ShowNotification rebroadcasts without setState, so the state
		/// stays as it was.
		/// </summary>
		private void Refresh(NotificationType type, params object[] parameters)
		{
			switch (type)
			{
				case NotificationType.Module:
					IUnitHangar hangarUnit = parameters.Get<IUnitHangar>(0);
					if(hangarUnit == null)
					{
						return;
					}
					Notification current = notifDict[type];
					if (current.State == NotificationState.InProgress)
					{
						current.SetClamper(hangarUnit.Modules[hangarUnit.WaitingModuleType].ProgressTime);
					}
					ShowNotification(type, current.State);
					break;
			}
		}
		#endregion

		#region ISubscriber implementation

		public void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.UnitHangarSelected:
					// The id is resolved through MainData and kept for later Hangar page
					// refreshes.
					selectedUnit = StaticContainer.MainData.GetUnitHangar(parameters.Get<int>(0));
					Refresh(NotificationType.Module, selectedUnit);
					break;

				case Message.BuyConsumable:
					break;

				case Message.Page:
					// On the Hangar page a Warning on the module notification is cleared for the
					// kept vehicle before refreshing; the Upgrades page clears it for the vehicle
					// selected in MainData.
					switch (parameters.Get<ARPage>(0))
					{
						case ARPage.Hangar:
							Notification current = null;
							notifDict.TryGetValue(NotificationType.Module, out current);
							if (current == null || selectedUnit == null)
							{
								return;
							}
							if (current.State == NotificationState.Warning)
							{
								current.SetWarning(selectedUnit.ID, false);
							}
							Refresh(NotificationType.Module, selectedUnit);
							break;
						case ARPage.Upgrades:
							notifDict[NotificationType.Module].SetWarning(StaticContainer.MainData.SelectedHangarUnit.ID, false);
							break;
					}
					break; ;

				case Message.ProfileUpdated:
					if (profileInited)
					{
						return;
					}
					Init();
					break;

				case Message.WindowAppeared:
					PSYWindow window = parameters.Get<PSYWindow>(0);
					// Hide lists win over show lists: a hidden notification is reset to Default
					// and refreshed, and a shown one is rebroadcast with its current state.
					for (int i = 0; i < notifications.Count; i++)
					{
						Notification notif = notifications[i];
						if (notif.UIWindowHide.Contains(window))
						{
							notif.SetState(NotificationState.Default);
							Refresh(notif.Type, StaticContainer.MainData.SelectedHangarUnit);
						}
						else if (notif.UIWindowShow.Contains(window))
						{
							ShowNotification(notif.Type, notif.State, true);
						}
					}
					break;

				case Message.Notification:
					NotificationType type = parameters.Get<NotificationType>(0);
					NotificationState state = parameters.Get<NotificationState>(0);
					// A module message with either bool parameter set is dropped; a Warning is
					// recorded for the vehicle id but shown only if that id is the selected
					// vehicle.
					if (type == NotificationType.Module)
					{
						bool forceChanged = parameters.Get<bool>(0);
						bool warning = parameters.Get<bool>(1);
						if (forceChanged || warning)
						{
							return;
						}
						int id = parameters.Get<int>(0);
						if (state == NotificationState.Warning)
						{
							notifDict[type].SetWarning(id, true);
						}
						if (id != StaticContainer.MainData.SelectedHangarUnit.ID)
						{
							return;
						}
					}
					ShowNotification(type, state, true);
					break;
			}
		}
		#endregion

		/// <summary>
		/// Stops receiving UI and Store messages and clears the StaticContainer entry.
		/// </summary>
		private void OnDestroy()
		{
            StaticType.UI.Instance().RemoveSubscriber(this);
            StaticType.Store.Instance().RemoveSubscriber(this);
			DeleteInstance();
		}
	}
}
