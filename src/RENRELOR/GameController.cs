/*
 * Runs the battle lifecycle on one client. It tracks units per team, decides when a team is
 * defeated and ends the battle, and drives the unit-selection window with an automatic pick.
 * Messages pass through a subscriber list. In Start it listens to the input, master, base, console
 * and game-manager sources, and it registers the battle server, UI, statistics and other services
 * as its own listeners, so Reaction turns incoming messages into outgoing Event broadcasts. Kill,
 * join, score and disconnect events arrive from Dispatcher and lead into UpdatePlayersList and
 * CheckOnDefeat. EndBattle runs once, guarded by battleEnded and endBattleRoutine, and the
 * selection and auto-choose coroutines stop acting after it.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class GameController : MonoBehaviour, IGameController
    {
        /// <summary>
        /// Created lazily by the Subscribers property; read it through that property, since this
        /// field stays null until first use.
        /// </summary>
        private List<ISubscriber> subscribers;
        [SerializeField]
        private bool debug = false;
        [SerializeField]
        private int timerAutoChoose = 30;

        /// <summary>
        /// Set by EndBattle and checked by RequestUnitSelection and AutoChoose, so no selection or
        /// spawn starts after the result is decided.
        /// </summary>
        private bool battleEnded = false;

        /// <summary>
        /// Rebuilt on every UpdatePlayersList call: team number to that team's units, in the order
        /// BattleController.Units yields them.
        /// </summary>
        private Dictionary<int, List<IUnitBehaviour>> allPlayers;
        /// <summary>
        /// Team number to the count of units that are available and have HP above zero; keys 0 and
        /// 1 are present whenever UpdatePlayersList gets past its null checks.
        /// </summary>
        private Dictionary<int, int> alivePlayers;
        /// <summary>
        /// Holds the pending automatic pick so a UnitBattleCreated message can stop it.
        /// </summary>
        private Coroutine autoChooseRoutine = null;
        private Coroutine endBattleRoutine = null;

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        #region Интерфейс IStatic
        public StaticType StaticType
        {
            get
            {
                return StaticType.GameController;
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

        #region Интерфейс ISubscriber
        public string Description
        {
            get
            {
                // The getter prefixes a tag to the GameObject's name, while the setter writes the
                // bare value, so reading back after a set returns the tagged form.
                return "[GameController] " + name;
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

        /// <summary>
        /// Duplicates are ignored, so each subscriber receives a given broadcast once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber) == true)
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Indexed loop over the live list: a subscriber added during a broadcast also gets this
        /// message, and one removed during it shifts later entries down by one index.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // A message box result and a timeout both end the battle as a draw, since -1 maps
                // to BattleResult.Draw in EndBattleRoutine.
                case Message.MessageBoxResult:
                    {
                        EndBattle(-1);
                        break;
                    }

                case Message.CapturedBase:

                    // The defeated team passed on is the other one: teamCaptured 0 passes 1, and
                    // any other value passes 0.
                    int teamCaptured = parameters.Get<int>(0);
                    EndBattle(teamCaptured == 0 ? 1 : 0, true);
                    break;

                case Message.UnitBattleCreated:

                    // A unit was spawned, so the pending automatic pick is cancelled; the field
                    // keeps its old reference.
                    if (autoChooseRoutine != null)
                    {
                        StopCoroutine(autoChooseRoutine);
                    }

                    break;

                case Message.UnitBattleDestroyed:
                    CheckOnDefeat();
                    break;

                case Message.PlayerConnected:
                    UpdatePlayersList();
                    break;

                case Message.Cheat:

                    CONSOLE.Cheat cheat = parameters.Get<CONSOLE.Cheat>(0);
                    switch (cheat)
                    {
                        // Toggling debug switches the per-team logging in UpdatePlayersList on or
                        // off.
                        case CONSOLE.Cheat.DebugTeams:

                            debug = !debug;
                            break;
                    }
                    break;

                case Message.Timeout:
                    EndBattle(-1);
                    break;

                case Message.Button:

                    ButtonKey key = parameters.Get<ButtonKey>(0);
                    switch (key)
                    {
                        case ButtonKey.Cursor:

                            ButtonMode mode = parameters.Get<ButtonMode>(0);

                            switch (mode)
                            {
                                // Pressing the cursor button shows the cursor and releasing it
                                // hides it, through EnableCursor broadcasts.
                                case ButtonMode.Down:
                                    Event(Message.EnableCursor, true);
                                    break;
                                case ButtonMode.Up:
                                    Event(Message.EnableCursor, false);
                                    break;
                            }

                            break;
                    }

                    break;
            }
        }
        #endregion

        #region Интерфейс IGameController
        public virtual bool BattleEnded
        {
            get
            {
                return battleEnded;
            }

            set
            {
                battleEnded = value;
            }
        }

        /// <summary>
        /// True when at least one hangar unit is bought and not destroyed, and false for an empty
        /// hangar. It decides whether the selection window gets a countdown.
        /// </summary>
        public bool HasAliveUnits
        {
            get
            {
                IUnitHangar unit = null;
                for (int i = 0; i < StaticContainer.MainData.HangarUnits.Length; i++)
                {
                    unit = StaticContainer.MainData.HangarUnits[i];
                    if (unit.Status == Status.Bought && unit.IsDestroyed == false)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private void Awake()
        {
            SaveInstance();
        }

        // Use this for initialization
        private void Start()
        {
            UpdatePlayersList();

            // These five sources deliver their messages to Reaction; OnDestroy removes this object
            // from the same five.
            StaticContainer.Input.AddSubscriber(this);
            StaticContainer.Master.AddSubscriber(this);
            StaticContainer.BaseDispatcher.AddSubscriber(this);
            StaticContainer.Console.AddSubscriber(this);
            StaticContainer.GameManager.AddSubscriber(this);

            // Listeners that receive every Event broadcast from this controller.
            AddSubscriber(StaticContainer.BattleServer);
            AddSubscriber(StaticContainer.BaseDispatcher);
            AddSubscriber(StaticContainer.Statistics);
            AddSubscriber(StaticContainer.UI);
            AddSubscriber(StaticContainer.PlayerListController);
            AddSubscriber(StaticContainer.TeamManager);
            AddSubscriber(StaticContainer.MusicDispatcher);
            AddSubscriber(StaticContainer.MainData);

            Dispatcher.Subscribe(EventId.TankKilled, OnUnitKilled, 1);
            Dispatcher.Subscribe(EventId.TankJoinedBattle, OnTankConnected, 3);
            Dispatcher.Subscribe(EventId.TeamScoreChanged, OnTeamScoreChanged, 3);
            Dispatcher.Subscribe(EventId.PlayerDisconnected, OnPlayerDisconnectedFromPhoton, 3);

            AddSubscriber(BotDispatcher.Instance);

            // Offline mode skips the selection window at startup.
            if (PhotonNetwork.offlineMode == false)
            {
                RequestUnitSelection(WindowShowCause.UnitSelection);
            }
        }

        private void OnTankConnected(EventId id, EventInfo info)
        {
            // TankJoinedBattle must carry an EventInfo_I for this cast to succeed.
            var eventInfo = (EventInfo_I)info;
            int battleId = eventInfo.int1;
            UpdatePlayersList();
        }

        /// <summary>
        /// Draws one label per unit of the given team, 128 pixels apart from y 32, so unit 2 sits
        /// at 32 + 256 = 288. GUI.Label only draws when called during OnGUI, and the team must
        /// already be a key in allPlayers.
        /// </summary>
        private void Window(int team)
        {
            List<IUnitBehaviour> members = allPlayers[team];
            for (int i = 0; i < members.Count; i++)
            {
                Clamper hp = members[i].Settings[Setting.HP];

                string content = "[" + i + "] " + members[i].Data.playerName.FormatString("color:cyan") + "\n" +
                    members[i].Settings.ToLineString(Setting.HP, Setting.MovingSpeed, Setting.Damage)
                    ;
                // Units with HP above zero are green on Master.Team and red on the other team;
                // units at zero or below are gray.
                content = content.FormatString("size:24;" + "color:" + (hp.Current > 0 ? team == StaticContainer.Master.Team ? "green" : "red" : "gray"));

                int firstY = 32;
                int y = firstY + 128 * i;

                GUI.Label(new Rect(16, y, 512, 128), content);
            }
        }

        private void OnDestroy()
        {
            DeleteInstance();

            StaticContainer.Master.RemoveSubscriber(this);
            StaticContainer.BaseDispatcher.RemoveSubscriber(this);
            StaticContainer.Input.RemoveSubscriber(this);
            StaticContainer.Console.RemoveSubscriber(this);
            StaticContainer.GameManager.RemoveSubscriber(this);

            Dispatcher.Unsubscribe(EventId.TankKilled, OnUnitKilled);
            Dispatcher.Unsubscribe(EventId.TankJoinedBattle, OnTankConnected);
            Dispatcher.Unsubscribe(EventId.TeamScoreChanged, OnTeamScoreChanged);
            Dispatcher.Unsubscribe(EventId.PlayerDisconnected, OnPlayerDisconnectedFromPhoton);
        }

        private void OnTeamScoreChanged(EventId id, EventInfo info)
        {
            // Forwards both team scores from ScoreCounter as one ScoreUpdate message.
            Event(Message.ScoreUpdate, ScoreCounter.FriendTeamScore, ScoreCounter.EnemyTeamScore);
        }

        // Returns -1 if players are active. In other cases returns team number in which all players dead
        private int UpdatePlayersList()
        {
            // -1 means no team has been wiped out yet.
            int defeatTeam = -1;

            // если не создан, то 
            if (StaticContainer.BattleController == null)
            {
                // With no battle controller or unit table yet, this returns -1 and leaves both
                // dictionaries as the previous call built them.
                return defeatTeam;
            }

            // если не создан, то 
            if (StaticContainer.BattleController.Units == null)
            {
                return defeatTeam;
            }

            // словарь всех игроков по командам
            if (allPlayers == null)
            {
                allPlayers = new Dictionary<int, List<IUnitBehaviour>>();
            }
            else
            {
                allPlayers.Clear();
            }

            // словарь в котором первопй записью номер команды, а второй - количество живов в ней
            if (alivePlayers == null)
            {
                alivePlayers = new Dictionary<int, int>();
            }
            // Seeding both teams at zero makes a team with no units at all count as defeated, and
            // it lets the checks below index 0 and 1. Each unit's Team must be 0 or 1, the only
            // keys alivePlayers holds.
            alivePlayers.Clear();

            // добав две команды для записей
            alivePlayers.Add(0, 0);
            alivePlayers.Add(1, 0);

            // перебор по юнитам.
            foreach (var item in StaticContainer.BattleController.Units.Values)
            {
                // добавляем в словарь команду
                if (allPlayers.ContainsKey(item.Team) == false)
                {
                    allPlayers.Add(item.Team, new List<IUnitBehaviour>());
                }

                // добавляем юнита в словарь по порядку
                allPlayers[item.Team].Add(item);

                // проверяем активность
                if (item.IsAvailable == true)
                {
                    // проверяем жизнь
                    if (item.Settings[Setting.HP].Current > 0)
                    {
                        alivePlayers[item.Team]++;
                    }
                }
            }

            // проверка на смерть команд
            if (alivePlayers[0] == 0)
            {
                defeatTeam = 0;
            }

            // The team 1 check runs second, so when both teams have zero alive this returns 1;
            // CheckOnDefeat then sees equal counts and calls a draw.
            if (alivePlayers[1] == 0)
            {
                defeatTeam = 1;
            }

            if (debug == true)
            {
                Debug.LogError("Alive team 0: " + alivePlayers[0], this);
                Debug.LogError("Alive team 1: " + alivePlayers[1], this);
                Debug.LogError("Defeat Team: " + defeatTeam, this);
            }

            return defeatTeam;
        }

        private IEnumerator KilledRoutine(EventId id, EventInfo info)
        {
            // Waits one frame before handling the kill, so the defeat check reads unit state after
            // the rest of this frame has run.
            yield return null;

            EventInfo_II eventInfo = (EventInfo_II)info;
            int victimId = eventInfo.int1;
            int attackerId = eventInfo.int2;

            // No defeat check runs from kills while the battle tutorial is not completed.
            if (StaticContainer.Profile.BattleTutorialCompleted == true)
            {
                CheckOnDefeat();
            }

            IUnitBehaviour victim = StaticContainer.BattleController.GetUnitByPlayerID(victimId);
            if (victim != null)
            {
                // Units is indexed by the victim's player ID here, the same ID used for the lookup
                // above.
                StaticContainer.UnitClassIndicators.UnitDestroyed(victimId, StaticContainer.BattleController.Units[victimId].UnitBattle.ID);

                IUnitBehaviour killer = StaticContainer.BattleController.GetUnitByPlayerID(attackerId);
                // A kill needs a distinct attacker. The last argument is 0 when the killer is on
                // GameManager.Team and 1 otherwise.
                if (killer != null && killer != victim)
                {
                    Event(Message.Kill, killer, victim, killer.Team == StaticContainer.GameManager.Team ? 0 : 1);
                }
                else
                {
                    // An unknown attacker or a self-kill is reported as Drown, with a null killer
                    // and team -1.
                    Event(Message.Drown, null, victim, -1);
                }
            }
        }

        private void OnPlayerDisconnectedFromPhoton(EventId id, EventInfo info)
        {
            CheckOnDefeat();
        }

        private void CheckOnDefeat()
        {
            // проверка на решение окончить текущий бой
            if (PhotonNetwork.room == null)
            {
                return;
            }

            // Results are decided only while a room exists and is closed, which
            // MasterController.CloseRoom does when the battle stage starts; before that, deaths
            // and disconnects end nothing.
            if (PhotonNetwork.room.IsOpen == true)
            {
                return;
            }

            int defeatTeam = UpdatePlayersList();
            if (defeatTeam != -1)
            {
                // Equal alive counts here mean both are zero, which gives a draw; otherwise the
                // team with no living units loses. With alive 0 versus 2, the value 0 is passed.
                EndBattle(alivePlayers[0] == alivePlayers[1] ? -1 : defeatTeam);
            }
        }

        private void OnUnitKilled(EventId id, EventInfo info)
        {
            StartCoroutine(KilledRoutine(id, info));
        }

        #endregion

        private IEnumerator EndBattleRoutine(int defeatTeam, bool captured)
        {
            // -1 gives Draw; a defeated team equal to GameManager.Team gives Defeat, and any other
            // team gives Victory.
            BattleResult result = defeatTeam != -1 ?
                defeatTeam == StaticContainer.GameManager.Team ? BattleResult.Defeat : BattleResult.Victory :
                BattleResult.Draw;

            // Subscribers get two seconds after PrepareToEndBattle before the end-battle window is
            // requested.
            Event(Message.PrepareToEndBattle, result, captured, StaticContainer.BattleController.GameStat);

            yield return new WaitForSeconds(2);

            IStatisticItem damage = StaticContainer.Statistics.GetStatByParameter(StatisticParameter.Damage);
            IStatisticItem kills = StaticContainer.Statistics.GetStatByParameter(StatisticParameter.Kills);
            // Missing damage or kill statistics are shown as 0. The place comes from the player
            // list controller's Pedestal.
            IUIEndBattle battleResult = new EndBattle(result, GetPlace(), damage != null ? (int)damage.Value : 0, kills != null ? (int)kills.Value : 0);
            Event(Message.LayoutRequest, PSYWindow.EndBattle, battleResult);

            yield return new WaitForSeconds(3);

            Debug.Log("Number of death in team " + defeatTeam + "!", this);
        }

        private int GetPlace() => StaticContainer.Get<IPlayerListController>(StaticType.PlayerListController).Pedestal;

        private void EndBattle(int defeatTeam, bool captured = false)
        {
            // The first call wins: later calls return while the routine exists or battleEnded is
            // set, whatever defeat team they pass.
            if (endBattleRoutine != null)
            {
                return;
            }

            if (battleEnded == true)
            {
                Debug.LogErrorFormat("Battle already ended", defeatTeam);
                return;
            }

            battleEnded = true;

            endBattleRoutine = StartCoroutine(EndBattleRoutine(defeatTeam, captured));
        }

        private IEnumerator WaitForTeam(WindowShowCause cause)
        {
            // Polls once per frame until GameManager.Team is non-negative; if no team is ever
            // assigned, this coroutine keeps running.
            while(StaticContainer.GameManager.Team < 0)
            {
                yield return null;
            }

            RequestUnitSelectionAfterWait(cause);
        }

        private void RequestUnitSelectionAfterWait(WindowShowCause cause)
        {
            // A BattleEnd cause never opens the window, and a UserInput cause does not open it
            // before the battle tutorial is completed.
            if (cause == WindowShowCause.BattleEnd)
            {
                return;
            }

            if (cause == WindowShowCause.UserInput && StaticContainer.Profile.BattleTutorialCompleted == false)
            {
                return;
            }

            IUnitHangar[] units = StaticContainer.MainData.HangarUnits;

			List<IUIUnit> availableUnits = new List<IUIUnit>();

            for (int i = 0; i < units.Length; i++)
            {
                // Every bought unit is offered, destroyed ones included. The cast requires each
                // such hangar unit to also implement IUIUnit.
                if (units[i].Status == Status.Bought)
                {
					availableUnits.Add ((IUIUnit)units [i]);
                }
            }
			Debug.Log( "[Purchased vehicles:] " + availableUnits.Count, this);

            StaticContainer.Get<IPlayerListController>(StaticType.PlayerListController).RefreshPlayersStats();

            // The timer argument is timerAutoChoose while some bought unit is still alive, and -1
            // otherwise; the last argument is true while no unit is currently controlled.
            Event(Message.LayoutRequest, PSYWindow.UnitSelection, availableUnits, cause, HasAliveUnits == true ? timerAutoChoose : -1 , StaticContainer.BattleController.CurrentUnit == null);

			// Only the UnitSelection cause schedules an automatic pick, using the first offered
			// unit that is not destroyed; when every unit is destroyed, nothing is scheduled.
			if (cause == WindowShowCause.UnitSelection) 
			{
				for (int i = 0; i < availableUnits.Count; i++) 
				{
					if (availableUnits [i].IsDestroyed == false) 
					{
						autoChooseRoutine = StartCoroutine (AutoChoose (timerAutoChoose, availableUnits[i]));
						break;
					}
				}
			}
        }

        public void RequestUnitSelection(WindowShowCause cause)
        {
            // Refused after EndBattle, so no new selection window or automatic spawn starts.
            if (battleEnded)
            {
                // break avtomatic spawn
                return;
            }

            StartCoroutine(WaitForTeam(cause));
        }

        private IEnumerator AutoChoose(float t, IUIUnit unit)
        {
            Debug.Log ("AutoChoose " + unit.Name, this);
            // A UnitBattleCreated message during this wait stops the coroutine. The battleEnded
            // check covers a battle that ends during the wait.
            yield return new WaitForSeconds(t);

            if (battleEnded)
            {
                yield break;
            }

            StaticContainer.Master.Choose(unit.ID);
        }
    }
}
