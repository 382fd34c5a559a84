/*
 * Keeps the client's roster of battle players as IUIPlayer objects and announces arrivals to its
 * subscribers with Connected and PlayerConnected events. Players come from PlayerLoaded messages
 * and from the battle controller's statistics. AddPlayer either lists a player at once or parks it
 * in playersQueue until its UnitName leaves "NOT_SELECTED", and a coroutine polls that queue.
 * RefreshPlayersStats copies unit details and kill, death and damage counts into each listed
 * player, and GetPlayerPlace ranks a player by damage within their team. The instance registers in
 * StaticContainer on Awake, survives scene loads and clears the roster when a battle map finishes
 * loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR.NET 
{
	public class PlayerListController : MonoBehaviour, IPlayerListController 
	{
        private System.Collections.Generic.List<IUIPlayer> players;
        /// <summary>
        /// Holds players whose unit is still "NOT_SELECTED". They are not yet in Players, and
        /// waitingPlayersQueue moves them there one at a time.
        /// </summary>
        private System.Collections.Generic.List<IUIPlayer> playersQueue = new List<IUIPlayer>();
        private int myTeam;
        /// <summary>
        /// -1 means no killer is recorded. It is reset on every LoadMapComplete.
        /// </summary>
        private int myKillerID = -1;
        private int pedestal = -1;
		/// <summary>
		/// Holds the running queue coroutine, or null when none runs. AddPlayer checks it so that
		/// only one poller is started.
		/// </summary>
		private Coroutine playersWaitingroutine;
        public int MyKiller
		{
			get
			{
				return myKillerID;
			}
			set
			{
				myKillerID = value;
			}
		}

		/// <summary>
		/// Scans for the first player flagged IsMe. Returns null while the local player has not
		/// been added.
		/// </summary>
		public IUIPlayer MyPlayer {
			get
			{
				for(int i = 0; i < Players.Count; i++)
				{
					if(Players[i].IsMe)
                    {
                        return Players[i];
                    }
				}
				return null;
			}
		}
        public int Pedestal
        {
            get
            {
                if(MyPlayer == null)
                {
                    return 0;
                }
                return GetPlayerPlace(MyPlayer.ID);
            }
        }
        public int MyTeam
        {
            get { return myTeam; }
        }
        public System.Collections.Generic.List<IUIPlayer> Players 
		{
			get 
			{
				if(players == null)
				{
					players = new System.Collections.Generic.List<IUIPlayer>();
				}
				return players;
			}
		}
		public System.Collections.Generic.List<IUIPlayer> GetPlayersByTeam(int team)
		{
			// Builds a fresh list on each call, so callers may change it without touching Players.
			System.Collections.Generic.List<IUIPlayer>         res = new System.Collections.Generic.List<IUIPlayer>();
			for(int i = 0; i < Players.Count; i++)
			{
				if(Players[i].Team == team)
				{
					res.Add(Players[i]);
				}
			}
			return res;
		}
		/// <summary>
		/// Returns the first match by ID, so a later entry with the same ID is never reached.
		/// </summary>
		public bool TryGetPlayer(int id, out IUIPlayer player)
		{
			for(int i = 0; i < Players.Count; i++)
			{
				if(Players[i].ID == id)
				{
					player = Players[i];
					return true;
				}
			}
			player = null;
			return false;
		}

		public IUIPlayer GetPlayer(int id)
		{
			IUIPlayer res = null;
			TryGetPlayer(id, out res);
			return res;
		}

		public void RefreshPlayersStats()
		{
            // GameStat is enumerated as pairs whose Key is a player ID and whose Value carries the
            // Stats table.
            var stats = StaticContainer.BattleController.GameStat;
            IUIPlayer player = null;
            if (stats == null)
            { 
                return;
            }
            foreach (var pair in stats)
            {
                // Players in the statistics but not yet listed are created and added directly,
                // bypassing the NOT_SELECTED queue used by AddPlayer. A player without a unit is
                // skipped until a later refresh.
                if (!TryGetPlayer(pair.Key, out player))
                {
                    player = CreatePlayer(pair.Key);
                    if (player == null)
                    {
                        continue;
                    }
                    Event(Message.Connected, player.Name, player.Team, player.ID);
                    Players.Add(player);
                }
                // Unit details are copied only while the unit exists. Once the unit is gone, the
                // player keeps its last name, class, bot flag and level.
                IUnitBehaviour unit = StaticContainer.BattleController.GetUnitByPlayerID(player.ID);
                if (unit != null)
                {
                    player.UnitName = unit.UnitBattle.Name;
                    player.UnitClass = unit.UnitBattle.UnitClass;
                    player.IsBot = unit.IsBot;
                    player.UnitLevel = unit.UnitBattle.Level;
                    player.SetUnit(unit);
                }

                // The three counters are overwritten on each refresh from the battle statistics
                // rather than accumulated here.
                player.ChangeStatisticItem(StatisticParameter.Kills, pair.Value.Stats[StatisticParameter.Kills], true);
                player.ChangeStatisticItem(StatisticParameter.Deaths, pair.Value.Stats[StatisticParameter.Deaths], true);
                player.ChangeStatisticItem(StatisticParameter.Damage, pair.Value.Stats[StatisticParameter.Damage], true);
            }
		}
        /// <summary>
        /// Returns a place by damage within the player's team, or 0 for an unknown ID. The count
        /// starts at the team size and drops by one for each compared teammate whose damage is not
        /// above the player's. Example: a local player with 50 damage in a team of four whose
        /// others have 80, 50 and 30 gives 4 - 2 = 2.
        /// </summary>
        public int GetPlayerPlace(int playerID)
        {
            IUIPlayer mainPlayer;
            if(!TryGetPlayer(playerID, out mainPlayer))
            {
                Debug.LogError("[PlayerListController] Player with ID: " + playerID + " not found!");
                return 0;
            }
            var players = GetPlayersByTeam(mainPlayer.Team);
            int res = players.Count;
            bool allIsZero = false;
            int mainDamage = mainPlayer.GetStatisticItem(StatisticParameter.Damage, 0);
            for (int i = 0; i < players.Count; i++)
            {
                // The skip tests IsMe, not mainPlayer. For another player's ID, that player is
                // compared with itself (and counted as not above), while the local player is left
                // out.
                if(players[i].IsMe)
                {
                    continue;
                }
                int playerDamage = players[i].GetStatisticItem(StatisticParameter.Damage, 0);
                if(playerDamage <= mainDamage)
                {
                    res--;
                }
                // allIsZero becomes true as soon as any compared damage or the player's own damage
                // is positive.
                if (playerDamage > 0 || mainDamage > 0)
                {
                    allIsZero = true;
                }
            }
            // With no positive damage the place is 0. For example, a lone local player gives res 1
            // and the flag stays false, so the result is 0.
            if(res > 0 && !allIsZero)
            {
                res = 0;
            }
            return res;
        }
        #region privateMethods
        /// <summary>
        /// Returns null when the battle controller has no unit for the ID, and both callers then
        /// skip that player.
        /// </summary>
        private Player CreatePlayer(int id)
        {
            IUnitBehaviour unit = StaticContainer.BattleController.GetUnitByPlayerID(id);
            if (unit == null)
            {
                return null;
            }
            IUnitData data = unit.Data;
            ISimpleStat stats = unit.Statistics;
            return new Player(data.ID, data.Nick, unit, data.Team, stats.Stats, data.PlayerLevel);
        }
        #endregion
        #region CoRoutines
        /// <summary>
        /// Polls every half second and moves at most one ready player per tick. The break after
        /// RemoveAt also stops the loop from skipping the element that shifts into slot i.
        /// </summary>
        private System.Collections.IEnumerator waitingPlayersQueue()
		{
			WaitForSeconds waiter = new WaitForSeconds(0.5f);
			while(true)
			{
				for(int i = 0; i < playersQueue.Count; i++)
				{
					if(playersQueue[i].UnitName != "NOT_SELECTED")
					{
						// The player is still in playersQueue here, so AddPlayer sees it as queued
						// and does not raise a second Connected event.
						AddPlayer(playersQueue[i]);
						playersQueue.RemoveAt(i);
						break;
					}
				}
				// The battle-ended check runs after the move. Clearing the handle lets a later
				// AddPlayer start a new poller.
				if(RENRELOR.StaticType.GameController.Instance<IGameController>().BattleEnded)
				{
					playersWaitingroutine = null;
					yield break;
				}
				
				yield return waiter;
			}
		}
        #endregion
        #region UNITY_Methods
        void Awake () 
		{
			this.SaveInstance();
			DontDestroyOnLoad(gameObject);
		}
		// Use this for initialization
		void Start () 
		{
			// The UI subscribes to this controller's own events, while the lines below subscribe
			// this controller to other senders.
			AddSubscriber(RENRELOR.StaticType.UI.Instance());
			RENRELOR.StaticType.GameController.AddSubscriber(this);
			RENRELOR.StaticType.BattleController.AddSubscriber(this);
			RENRELOR.StaticType.GameManager.AddSubscriber(this);
			RENRELOR.StaticType.TeamManager.AddSubscriber(this);
            StaticType.SceneManager.AddSubscriber(this);
            gameObject.AddPhotonTarget();
        }
		private void AddPlayer(IUIPlayer player)
		{
            // Connected is raised only on a player's first arrival, because a player re-added from
            // the queue has already been announced.
            if(!playersQueue.Contains(player))
            {
                Event(Message.Connected, player.Name, player.Team, player.ID);
            }
			if(player.UnitName == "NOT_SELECTED")
			{
				playersQueue.Add(player);
				if(playersWaitingroutine == null)
				{
					// The coroutine is started by name, so this string must match
					// waitingPlayersQueue.
					playersWaitingroutine = StartCoroutine("waitingPlayersQueue");
				}
				return;
			}
			Players.Add(player);
			// The refresh fills the new player's stats. It may also add other players found in the
			// statistics before PlayerConnected sends the whole list.
			RefreshPlayersStats();
            Event(Message.PlayerConnected, Players);
		}
        void OnDestroy () 
		{
			// Mirrors Start, except for the UI subscription, which lives in this controller's own
			// subscriber list.
			RENRELOR.StaticType.GameController.RemoveSubscriber(this);
			RENRELOR.StaticType.BattleController.RemoveSubscriber(this);
			RENRELOR.StaticType.GameManager.RemoveSubscriber(this);
			RENRELOR.StaticType.TeamManager.RemoveSubscriber(this);
            StaticType.SceneManager.RemoveSubscriber(this);
            gameObject.RemovePhotonTarget();
            this.DeleteInstance();
		}

		#endregion
        #region ISender & ISubscriber
        private System.Collections.Generic.List<ISubscriber> subscribers;
        #region Properties
        public string Description
        {
			get{ return "[PlayerListController]" + name; }
            set { name = value; }
        }
        #endregion
        #region Methods
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.PlayerLoaded:
                    // Parameter 0 is the loaded player's ID. The local team is re-read from
                    // GameManager each time.
                    int playerID = parameters.Get<int>(0);
                    myTeam = StaticContainer.GameManager.Team;
                    IUIPlayer player = null;
                    if (!TryGetPlayer(playerID, out player))
                    {
                        player = this.CreatePlayer(playerID);
                        if(player != null)
                        {
							AddPlayer(player);
						}
                    }
                    break;
				case Message.UnitBattleCreated:
				case Message.UnitBattleDestroyed:
					RefreshPlayersStats();
					break;
                case Message.Destroy:
                    // Parameter 1 is the destroyed unit and parameter 0 is its killer. A null
                    // killer stores -1.
                    if ((parameters.Get<IUnitBehaviour>(1)).IsMine)
                    {
						IUnitBehaviour killer = parameters.Get<IUnitBehaviour>(0);
						MyKiller = killer == null ? -1 : killer.OwnerID;
                    }
                    break;
                case Message.LoadMapComplete:
                    IMapEntity entity = parameters.Get<IMapEntity>(0);
                    if (entity != null && entity.IsBattle)
                    {
                        // Only battle maps clear the roster, but the killer is reset after any map
                        // load. playersQueue is not cleared.
                        Players.Clear();
                    }
					MyKiller = -1;
                    break;
            }
        }

        public System.Collections.Generic.List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new System.Collections.Generic.List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so each subscriber receives an event once.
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
        #endregion
        #region IStatic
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
                return RENRELOR.StaticType.PlayerListController;
            }
        }
        #endregion
        #region Methods
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion
        #endregion
    }
}
