/*
 * Keeps the lobby chat tabs filled by polling the server and by forwarding send requests from the
 * UI. It talks to the UI and the data handler through a two-way subscription set up in Start. The
 * Chat property is the only place the chat dictionary is built, with one chat per configured tab.
 * Until Chat is read, and again after the chat window closes, polling is skipped and incoming
 * messages are dropped. UpdateRoutine asks for new messages every timer seconds outside battle,
 * and each response is parsed into chat items and appended to its tab. The inProcess flag pauses
 * polling while a request is outstanding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace RENRELOR
{
	/// <summary>
	/// Registered in StaticContainer under StaticType.ChatController in Awake and kept across scene
	/// loads.
	/// </summary>
	public class ChatControllerCommon : MonoBehaviour, IChatController, IStatic, ISender, ISubscriber
	{
		#region Variables
		/// <summary>
		/// Chat builds and refreshes entries in this order, and UpdateRoutine collects last IDs in
		/// this order; the Clan entry gets its own access message and request key.
		/// </summary>
		[SerializeField] private ChatTab[] tabs;
		[SerializeField] private SmileKit[] smileKits;

		/// <summary>
		/// Null until Chat is read, and set back to null when the chat window closes; Reaction and
		/// UpdateRoutine read the field rather than the property, so they do nothing while it is
		/// null.
		/// </summary>
		private Dictionary<ChatTab, IUIChat> chat;
		/// <summary>
		/// Set after each fetch or send request and cleared when a response for any of the four
		/// chat keys arrives; while it is set, UpdateRoutine sends no poll.
		/// </summary>
		private bool inProcess;
		private bool firstReceive = true;
		private List<ISubscriber> subscribers;
		/// <summary>
		/// Seconds before the first poll and between polls; it is read once in Start, so later
		/// changes do not reach the running routine.
		/// </summary>
		[SerializeField] private float timer = 5;
		#endregion

		#region Properties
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
				return global::RENRELOR.StaticType.ChatController;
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

		public string Description
		{
			get
			{
				return "[ChatControllerCommon] " + this.name;
			}

			set 
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Created on first access, so AddSubscriber and Event work before anything else has run.
		/// </summary>
		public List<ISubscriber> Subscribers
		{
			get 
			{
				if (this.subscribers == null)
				{
					this.subscribers = new List<ISubscriber>();
				}

				return this.subscribers;
			}
		}
		#endregion

		#region Implementation
		/// <summary>
		/// A subscriber already in the list is ignored, so repeated subscription does not double
		/// delivery.
		/// </summary>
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

	    /// <summary>
	    /// Delivers synchronously to each subscriber in list order; after Start the list holds the
	    /// UI and data handler instances.
	    /// </summary>
	    public void Event(Message message, params object[] parameters)
	    {
	        for (int i = 0; i < this.Subscribers.Count; i++)
	        {
	            this.Subscribers[i].Reaction(message, parameters);
	        }
	    }
		#endregion

		#region ISubscriber implementation
		public void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.DataResponse:
					// Only server responses are handled; UI or other data types return at once.
					if (parameters.Get<DataType>(0) != DataType.Server)
					{
						return;
					}

					DataKey key = parameters.Get<DataKey>(0);

					switch (key)
					{
						case DataKey.GetChatMessages:
						case DataKey.GetClanChatMessages:
						case DataKey.SetChatMessage:
						case DataKey.SetClanChatMessage:
							if (!parameters.Get<bool>(0))
							{
								Debug.LogErrorFormat("{0} reaction on {1}; Parameters: {2} - False!", this.name, message, parameters.ToFullString());
								// A failed response still clears inProcess, so polling resumes on
								// the next tick.
								this.inProcess = false;
								return;
							}

							System.Collections.Generic.Dictionary<string, object> data = parameters.Get<System.Collections.Generic.Dictionary<string, object>>(0);
							System.Collections.Generic.Dictionary<string, object> messagesData = data.ExtractOrDefault("messages", (System.Collections.Generic.Dictionary<string, object>) null);

							// Cleared before the payload checks, so a missing messages block or a
							// closed window still lets polling resume.
							this.inProcess = false;

							if (messagesData == null)
							{
								Debug.LogErrorFormat("{0} messages is null!", this.name);
								return;
							}

							if (this.chat == null)
							{
								return;
							}

							
							foreach (System.Collections.Generic.KeyValuePair<string, object> cur in messagesData)
							{
								// Each key names a tab and is parsed without regard to case, so
								// "clan" gives ChatTab.Clan. A key that names no ChatTab makes
								// Enum.Parse throw, and a tab missing from the dictionary throws
								// at the indexer below.
								ChatTab type = (ChatTab) Enum.Parse(typeof(ChatTab), cur.Key, true);
								System.Collections.Generic.Dictionary<string, object> currentMessagesData = (Dictionary<string, object>) cur.Value;

								System.Collections.Generic.List<object> currentMessages = currentMessagesData.ExtractOrDefault("messages", (System.Collections.Generic.List<object>) null);

								// Tabs with no list or an empty list are skipped, so AddItems is
								// never called with an empty batch.
								if (currentMessages == null)
								{
									continue;
								}

								if (currentMessages.Count == 0)
								{
									continue;
								}

								Debug.LogWarningFormat("Chat {0}:{1}", type, currentMessages.Count);

								List<IUIChatItem> chatMessages = new List<IUIChatItem>(currentMessages.Count);

								for (int i = 0; i < currentMessages.Count; i++)
								{
									System.Collections.Generic.Dictionary<string, object> currentMessageData = (Dictionary<string, object>) currentMessages[i];

									// Missing fields fall back to 0, null or false rather than
									// failing.
									int messageId = currentMessageData.ExtractOrDefault("messageId", 0);
									string message0 = currentMessageData.ExtractOrDefault("message", (string) null);
									int creationTime = currentMessageData.ExtractOrDefault("createTime", 0);
									int playerID = currentMessageData.ExtractOrDefault("id", 0);
									// A moderator viewing the chat sees the player's id after the
									// nick, e.g. nick "Alpha" with id 42 shows as "Alpha #42".
									string playerName = !global::RENRELOR.StaticType.Profile.Instance<IProfile>().IsModerator ? currentMessageData.ExtractOrDefault("nickName", (string) null) : string.Format("{0} #{1}", currentMessageData.ExtractOrDefault("nickName", (string) null), playerID);
									int exp = currentMessageData.ExtractOrDefault("experience", 0);
									bool isModerator = currentMessageData.ExtractOrDefault("isModerator", false);

									// The sender is My when their id equals the local player's id;
									// otherwise they are Moderator or Other according to the
									// isModerator flag.
									ChatUserType playerType = playerID != ProfileInfo.playerId ? (!isModerator ? ChatUserType.Other : ChatUserType.Moderator) : ChatUserType.My;

									Sprite sprite = null;

									// The level shown is computed from the experience value by the
									// local profile's level calculator.
									UIPlayerInfo player = new UIPlayerInfo(playerID, playerName, playerType, global::RENRELOR.StaticType.Profile.Instance<IProfile>().LevelCalculator.GetLevelFromExpa(exp));

									// A sprite is attached only when TryGetSprite succeeds for the
									// message text; otherwise the item carries null.
									chatMessages.Add(new ChatItem(player, messageId, message0, creationTime, ARGUETools.TryGetSprite(message0, out sprite) ? sprite : null));
								}

								// The whole batch for one tab is appended in a single call.
								this.chat[type].AddItems(chatMessages);
							}

							Debug.LogWarningFormat("{0} reaction on {1}; Parameters: {2}", this.name, message, parameters.ToFullString());
							break;
					}
					break;

				case Message.DataRequest:
					Debug.LogWarningFormat("{0} reaction on {1}; Parameters: {2}", this.name, message, parameters.ToFullString());
					// Send requests come from the UI as DataType.UI.
					if (parameters.Get<DataType>(0) == DataType.UI)
					{
						DataKey key0 = parameters.Get<DataKey>(0);

						switch (key0)
						{
							case DataKey.SetChatMessage:
								Debug.LogWarningFormat("{0} reaction on {1}; Parameters: {2}", this.name, message, parameters.ToFullString());
								
								ChatTab tab = parameters.Get<ChatTab>(0);
								// The server room is the lower-cased tab name, e.g. ChatTab.Clan
								// becomes "clan".
								string targetRoom = tab.ToString().ToLower();

								System.Collections.Generic.Dictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
								data["room"] = targetRoom;
								data["message"] = parameters.Get<string>(0);

								System.Collections.Generic.Dictionary<string, int> additinal = new System.Collections.Generic.Dictionary<string, int>();

								if (this.chat != null)
								{
									IUIChat item = null;

									// lastMessageId is included only once the tab has received its
									// first batch.
									if (this.chat.TryGetValue(tab, out item))
									{
										if(item.FirstReseived)
										{
											additinal["lastMessageId"] = item.LastID;
										}
									}
								}

								DataKey requestKey = DataKey.SetChatMessage;
								
								if (tab == ChatTab.Clan)
								{
									requestKey = DataKey.SetClanChatMessage;
								}

								// Sent to the UI and data handler as DataType.Server with the room
								// and text, plus the optional last ID.
								this.Event(Message.DataRequest, DataType.Server, requestKey, data, additinal);
								
								// The SetChatMessage response carries messages and is appended
								// like a poll result, so polling waits for it.
								this.inProcess = true;
								
								break;

							// UI fetch requests are only logged; fetching is driven by
							// UpdateRoutine.
							case DataKey.GetChatMessages:
								Debug.LogWarningFormat("{0} reaction on {1}; Parameters: {2}", this.name, message, parameters.ToFullString());
								break;
						}
					}
					break;

				case Message.LoadMapComplete:
					IMapEntity map = parameters.Get<IMapEntity>(0);

					// Smile kits are cleared only on loading a non-hangar map; a null map leaves
					// them alone.
					if (map != null && map.MapType != MapType.Hangar)
					{
						for (int i = 0; i < this.SmileKits.Length; i++)
						{
							this.SmileKits[i].Clear();
						}
					}
					break;

				case Message.PlayerActionRequest:
					PlayerActionRequest action = parameters.Get<PlayerActionRequest>(0);

					switch (action)
					{
						case PlayerActionRequest.JoinClan:
							// Only JoinClan triggers an action; the other requests are accepted
							// and ignored.
							ClansManager.Instance.OpenClansWebPage();
							break;

						case PlayerActionRequest.AddFriend:
							break;

						case PlayerActionRequest.BlackList:
							break;

						case PlayerActionRequest.Stat:
							break;
					}
					break;

				case Message.WindowClosed:
					if (parameters.Get<PSYWindow>(0) == PSYWindow.Chat)
					{
						// Dropping the dictionary stops polling and message handling, and the next
						// read of Chat builds new Chat objects for every tab.
						this.chat = null;
					}
					break;
			}
		}
		#endregion

		#region MonoBehaviour implementation
		private void Awake()
		{
			DontDestroyOnLoad(this);
			this.SaveInstance();
		}

		private void Start()
		{
			// Two-way link: the UI and data handler receive this controller's events, and this
			// controller receives theirs.
			this.AddSubscriber(global::RENRELOR.StaticType.UI.Instance());
			this.AddSubscriber(global::RENRELOR.StaticType.DataHandler.Instance());

			global::RENRELOR.StaticType.UI.AddSubscriber(this);
			global::RENRELOR.StaticType.DataHandler.AddSubscriber(this);

			// Polling runs for the object's lifetime, since it is never stopped.
			this.StartCoroutine(this.UpdateRoutine(timer));
		}

		private void OnDestroy()
		{
			this.DeleteInstance();
			global::RENRELOR.StaticType.UI.RemoveSubscriber(this);
			global::RENRELOR.StaticType.DataHandler.RemoveSubscriber(this);
		}
		#endregion

		#region IChatController Implementation

		public ChatTab[] Tabs
		{
			get 
			{
				return this.tabs;
			}
		}

		public IUISmileKit[] SmileKits
		{
			get 
			{
				return this.smileKits;
			}
		}

		public Dictionary<ChatTab, IUIChat> Chat
		{
			get 
			{
				if (this.chat == null)
				{
					this.chat = new Dictionary<ChatTab, IUIChat>();

					for (int i = 0; i < this.Tabs.Length; i++)
					{
						// Clan always gets the need-clan message. Other tabs get the need-level
						// message when the profile level is below GameData.chatMinAccessLevel and
						// an empty string otherwise; e.g. with a minimum of 5, level 3 gets the
						// message and level 5 gets "".
						string error = this.Tabs[i] != ChatTab.Clan ? global::RENRELOR.StaticType.Profile.Instance<IProfile>().LevelCalculator.Level < GameData.chatMinAccessLevel ? string.Format("UI_NeedLevelToAccess".Translate(), GameData.chatMinAccessLevel) : string.Empty : "UI_NeedClanToAccess".Translate();

						this.chat[this.Tabs[i]] = new Chat(this.Tabs[i], error);
					}
				}

				// Error messages are recomputed on every read, so a level gained while the chat
				// exists unlocks the tabs the next time Chat is read.
				for (int i = 0; i < this.Tabs.Length; i++)
				{
					string error = this.Tabs[i] != ChatTab.Clan ? global::RENRELOR.StaticType.Profile.Instance<IProfile>().LevelCalculator.Level < GameData.chatMinAccessLevel ? string.Format("UI_NeedLevelToAccess".Translate(), GameData.chatMinAccessLevel) : string.Empty : "UI_NeedClanToAccess".Translate();

					this.chat[this.Tabs[i]].ErrorMessage = error;
				}

				return this.chat;
			}
		}

		IEnumerator UpdateRoutine(float t)
		{
			yield return new WaitForSeconds(t);

			while(true)
			{
				// Polling is suspended during battle but the loop keeps waiting.
				if (!global::RENRELOR.StaticType.SceneManager.Instance<ISceneManager>().InBattle)
				{
					if (!this.inProcess)
					{
						if (this.chat != null)
						{
							// Keys are lower-cased tab names mapped to each tab's last message ID,
							// e.g. {"clan": 120}; tabs that have not yet received a first batch
							// are left out.
							Dictionary<string, int> additinal = new Dictionary<string, int>();

							for (int i = 0; i < this.Tabs.Length; i++)
							{
								IUIChat item = null;

								if (!this.chat.TryGetValue(this.Tabs[i], out item))
								{
									continue;
								}

								if (!item.FirstReseived)
								{
									continue;
								}

								additinal[this.Tabs[i].ToString().ToLower()] = item.LastID;

								Debug.LogWarningFormat("{0} Get LastID - {1}:{2}", this.name, this.Tabs[i], item.LastID);
							}

							// Sent even when no tab qualifies, with an empty dictionary.
							this.Event(Message.DataRequest, DataType.Server, DataKey.GetChatMessages, additinal);
							this.inProcess = true;
						}
					}
				}
				yield return new WaitForSeconds(t);
			}
		}
		#endregion
	}
}
