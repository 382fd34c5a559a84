/*
 * Turns battle events into chat lines and minimap pings and spreads them to every client over
 * Photon RPCs. Reaction hears input, master, buff, game, player list and UI events. Connect,
 * disconnect, destroy and drown notices are sent only by the master client; text messages, minimap
 * pings and debuff notices come from the local player. Each RPC arrives on all clients, resolves
 * the player's vehicle and raises Message.ChatMessage to the UI through Event. Text and minimap
 * sends share one timestamp, so either one blocks the other for cooldown seconds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR.NET
{
	/// <summary>
	/// Pairs a kind of chat message with the icon name sent alongside it, filled in from the
	/// inspector.
	/// </summary>
	[System.Serializable]
	public class BattleChatIcon
	{
		#region Variables
		[SerializeField] private ChatMessage messageType;
        [SerializeField] private string iconName = string.Empty;
        #endregion

		#region Properties
		public ChatMessage MessageType
		{
			get 
			{
				return this.messageType;
			}
		}
		
		public string IconName
		{
			get 
			{
				return this.iconName;
			}
		}
		#endregion
	}

	public class ChatController : Photon.MonoBehaviour, ISender, ISubscriber
	{
		#region Variables
		[SerializeField] private BattleChatIcon[] icons = new BattleChatIcon[0];
        /// <summary>
        /// Minimum seconds between player-initiated sends; with 2, a send at 10.0 blocks another at
        /// 11.5 (1.5 &lt; 2) but allows one at 12.0.
        /// </summary>
        [SerializeField] private float cooldown = 2;

        /// <summary>
        /// Time.time of the last text or minimap send, shared by SendRPC and SendMiniMapRPC.
        /// </summary>
        private float lastSended;

        private List<ISubscriber> subscribers;
		#endregion

		#region Properties
		public string Description
		{
			get 
			{
				return "[ChatController]" + this.name;
			}
			set 
			{
				this.name = value;
			}
		}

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

	    public void Event(Message message, params object[] _parameters)
	    {
	        for (int i = 0; i < this.Subscribers.Count; i++)
	        {
	            // Synchronous delivery in list order; the list holds the UI instance added in
	            // Start.
	            this.Subscribers[i].Reaction(message, _parameters);
	        }
	    }
		#endregion

		#region ISubscriber Implementation
	    public void Reaction(Message message, params object[] parameters)
	    {
	        switch (message)
	        {
	            case Message.Connected:
	                // Only the master sends notices, so each one is broadcast once rather than by
	                // every client.
	                if (!PhotonNetwork.isMasterClient)
	                {
	                    return;
	                }

	                // The master does not announce a player whose id equals its own MyPlayerId.
	                if (parameters.Get<int>(1) != StaticType.BattleController.Instance<IBattleController>().MyPlayerId)
	                {
	                    this.SendRPC(Message.ChatMessage, parameters.Get<string>(0), this.GetIcon(ChatMessage.Connected), string.Empty, parameters.Get<int>(0), parameters.Get<int>(1), ChatMessage.Connected);
	                }
	                break;

	            case Message.Disconnected:
	                if (!PhotonNetwork.isMasterClient)
	                {
	                    return;
	                }

	                if (parameters.Get<int>(1) != StaticType.BattleController.Instance<IBattleController>().MyPlayerId)
	                {
	                    // The -1 player id makes receivers skip the vehicle lookup.
	                    this.SendRPC(Message.ChatMessage, parameters.Get<string>(0), this.GetIcon(ChatMessage.Disconnected), string.Empty, parameters.Get<int>(0), -1, ChatMessage.Disconnected);
	                }
	                break;

	            case Message.Destroy:
	                if (!PhotonNetwork.isMasterClient)
	                {
	                    return;
	                }

	                // The first unit's nick goes in the performer slot and the second unit's nick
	                // goes in the victim slot.
	                this.SendRPC(Message.ChatMessage, parameters.Get<IUnitBehaviour>(0).Data.Nick, this.GetIcon(ChatMessage.Destroy), parameters.Get<IUnitBehaviour>(1).Data.Nick, parameters.Get<int>(0), -1, ChatMessage.Destroy);
	                break;

	            case Message.Drown:
	                if (!PhotonNetwork.isMasterClient)
	                {
	                    return;
	                }

	                // The victim slot carries a localization key instead of a name.
	                this.SendRPC(Message.ChatMessage, parameters.Get<IUnitBehaviour>(0).Data.Nick, this.GetIcon(ChatMessage.Drown), "UI_BattleChatMessage_Drowned", parameters.Get<int>(0), -1, ChatMessage.Drown);
	                break;

	            case Message.Button:
	                switch (parameters.Get<ButtonKey>(0))
	                {
	                    case ButtonKey.Chat:
	                        string messageText = parameters.Get<string>(0);

	                        // Empty text is not sent; the line is tagged with the local team and
	                        // player ID.
	                        if (!messageText.IsNullOrEmpty())
	                        {
	                            this.SendRPC(Message.ChatMessage, PhotonNetwork.player.NickName, this.GetIcon(ChatMessage.TextMessage), messageText, StaticContainer.GameManager.Team, PhotonNetwork.player.ID, ChatMessage.TextMessage);
	                        }
	                        break;

	                    case ButtonKey.MiniMap:
	                    	Vector2 relativePosition = parameters.Get<Vector2>(0);
	                    	string icon = parameters.Get<string>(0);

	                    	Debug.LogFormat(this, "Minimap Click: {0}".FormatString("color:yellow"), relativePosition.ToString());

	                        // The configured MiniMap icon goes in the icon slot, and the string
	                        // from the button parameters goes in the messageText slot.
	                        this.SendMiniMapRPC(PhotonNetwork.player.ID, StaticContainer.GameManager.Team, PhotonNetwork.player.NickName, this.GetIcon(ChatMessage.MiniMap), icon, relativePosition);
	                        break;
	                }
	                break;

	            case Message.DeBuff:
	            	// Only debuffs whose first bool parameter is true are announced.
	            	if (!parameters.Get<bool>(0))
	            	{
	            		return;
	            	}

	            	Buff buff = parameters.Get<Buff>(0);

	            	if (buff == null || !buff.Notification)
	            	{
	            		return;
	            	}

	            	// Only the client whose player applied the buff announces it, and only when
	            	// the second bool is false.
	            	if (buff.performerID != PhotonNetwork.player.ID || parameters.Get<bool>(1))
	                {
	                    return;
	                }

	                // The two switches cover separate buff types. Water produces no notice, and
	                // types matched by neither switch keep TextMessage, so they pass through
	                // SendRPC's text cooldown.
	                ChatMessage chatMessage = ChatMessage.TextMessage;

	                switch (buff.Type)
	                {
	                    case Setting.OneShotProbability:
	                        chatMessage = ChatMessage.OneShotKill;
	                        break;

	                    case Setting.CrewSkillsMultiplier:
	                    case Setting.TurnSpeedChangeProbability:
	                    case Setting.TurnSpeed:
	                        chatMessage = ChatMessage.Stun;
	                        break;

	                    case Setting.Water:
	                        return;
	                }

	                switch (buff.Type)
	                {
	                    case Setting.MovingSpeed:
	                        break;

	                    case Setting.BurningDamage:
	                        chatMessage = ChatMessage.Burn;
	                        break;

	                    case Setting.TurretSpeed:
	                        chatMessage = ChatMessage.TurretBlock;
	                        break;

	                    case Setting.RPM:
	                        chatMessage = ChatMessage.ReloadBlock;
	                        break;

	                    case Setting.DamageAbsorption:
	                    case Setting.DamageAbsorptionProbability:
	                        break;
	                }

	                IUIPlayer performer = StaticType.PlayerListController.Instance<IPlayerListController>().GetPlayer(buff.performerID);
	                // The target is found through the owner of the buff's current controller; both
	                // players must be in the player list or nothing is sent.
	                IUIPlayer target = StaticType.PlayerListController.Instance<IPlayerListController>().GetPlayer(buff.CurrentController.OwnerID);

	                if (performer == null)
	                {
	                	Debug.LogError("[ChanController] Buff performer == NULL, id: " + buff.performerID);
	                	return;
	                }

	                if (target == null)
	                {
	                	Debug.LogError("[ChanController] Buff target == NULL, id: " + buff.CurrentController.OwnerID);
	                	return;
	                }

	                this.SendRPC(Message.ChatMessage, performer.Name, this.GetIcon(chatMessage), target.Name, StaticContainer.GameManager.Team, PhotonNetwork.player.ID, chatMessage);
	                break;
	        }
	    }
		#endregion

		#region MonoBehaviour implementation
		void Start()
		{
			// Only the UI receives this controller's events; the other senders are sources it
			// listens to.
			this.AddSubscriber(StaticType.UI.Instance());
	        StaticType.Input.AddSubscriber(this);
	        StaticType.Master.AddSubscriber(this);
	        StaticType.BuffDispatcher.AddSubscriber(this);
	        StaticType.GameController.AddSubscriber(this);
	        StaticType.PlayerListController.AddSubscriber(this);
	        StaticType.UI.AddSubscriber(this);
		}

		void OnDestroy()
		{
			StaticType.Input.RemoveSubscriber(this);
        	StaticType.Master.RemoveSubscriber(this);
        	StaticType.BuffDispatcher.RemoveSubscriber(this);
	        StaticType.GameController.RemoveSubscriber(this);
	        StaticType.PlayerListController.RemoveSubscriber(this);
	        StaticType.UI.RemoveSubscriber(this);
		}
		#endregion

		#region Private
		private string GetIcon(ChatMessage messageType)
        {
            // Returns the first matching icon name, or an empty string when none is configured.
            for (int i = 0; i < this.icons.Length; i++)
            {
                if (this.icons[i].MessageType == messageType)
                {
                    return this.icons[i].IconName;
                }
            }

            return string.Empty;
        }

        [PunRPC]
        private void MiniMapRPC(int playerId, int team, string performer, string icon, string messageText, Vector2 position)
        {
            // Pings from other teams are dropped on arrival, so only team mates see them.
            if (StaticContainer.GameManager.Team != team)
            {
                return;
            }
            
            VehicleController player = null;
            
            // A negative id skips the lookup and leaves player null.
            if (playerId >= 0 && !StaticContainer.BattleController.Units.TryGetValue(playerId, out player))
            {
                Debug.LogErrorFormat(this, "PlayerId '{0}' was not found! Check it!", playerId);
            }

            if (player == null)
            {
                Debug.LogErrorFormat(this, "Unit of playerId '{0}' is null! Check it!", playerId);
            }
            
            // The same-team flag is true here, since other teams returned above.
            this.Event(Message.ChatMessage, performer, team, player, icon, messageText, position, ChatMessage.MiniMap, team == StaticContainer.GameManager.Team);
        }

		[PunRPC]
        private void ChatMessageRPC(int message, string performer, string action, string victim, int team, int playerId, int chatMessage)
        {
            VehicleController player = null;
                
            if (playerId >= 0 && !StaticContainer.BattleController.Units.TryGetValue(playerId, out player))
            {
                Debug.LogErrorFormat(this, "PlayerId '{0}' was not found! Check it!", playerId);
            }

            // Message and ChatMessage travel as ints and are cast back; the last argument tells
            // receivers whether the line is from their own team.
            this.Event((Message) message, performer, action, victim, team, player, (ChatMessage) chatMessage, team == StaticContainer.GameManager.Team);
        }

        private void SendRPC(Message message, string player, string action, string victim, int team, int playerId, ChatMessage chatMessage)
        {
            if (message == Message.ChatMessage)
            {
                // Only player text and minimap lines are rate-limited; master notices always go
                // out.
                if (chatMessage == ChatMessage.TextMessage || chatMessage == ChatMessage.MiniMap)
                {
                    if (Time.time - this.lastSended < this.cooldown)
                    {
                        return;
                    }

                    this.lastSended = Time.time;
                }
            }

            // PhotonTargets.All includes the sender, so the local client shows its own line
            // through the RPC as well.
            this.photonView.RPC("ChatMessageRPC", PhotonTargets.All, (int) message, player, action, victim, team, playerId, (int) chatMessage);
        }

        private void SendMiniMapRPC(int playerId, int team, string performer, string icon, string messageText, Vector2 position)
        {
            if (Time.time - this.lastSended < this.cooldown)
            {
                return;
            }

            if (team != StaticContainer.GameManager.Team)
            {
                // The team check runs before the timestamp is set, so a rejected ping does not
                // start the cooldown.
                return;
            }

            this.lastSended = Time.time;
            
            this.photonView.RPC("MiniMapRPC", PhotonTargets.All, playerId, team, performer, icon, messageText, position);
        }
        #endregion
	}
}
