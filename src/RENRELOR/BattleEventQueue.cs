/*
 * Collects battle events while a battle map is loaded and sends them to the server in batches.
 * Statistics items and consumable uses arrive through Reaction. AddEvent and the factory turn them
 * into typed events, which wait in a pending queue. A coroutine started in Start moves the queue
 * into processEvents every sendingTimer seconds and sends a DataRequest to the data handler. No
 * new batch goes out while one waits for its DataResponse, and a failed response puts the batch
 * back at the front of the queue. GetDataEvents(true) drains both lists at battle end.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

namespace RENRELOR
{
    public class BattleEventQueue : MonoBehaviour, IBattleEventQueue
    {
        [SerializeField] private bool debug;
        [SerializeField] private float sendingTimer = 5f;
        /// <summary>
        /// Whitelist of event types: AddEvent drops any type not listed here.
        /// </summary>
        [SerializeField] private List<BattleEventType> events;

        private IBattleEventFactory factory;
        private List<IBattleEvent> battleEvents;
        /// <summary>
        /// Collection with events which were sended to the server
        /// </summary>
        private List<IBattleEvent> processEvents;
        /// <summary>
        /// Set on each LoadMapComplete; while false, statistics items and consumable uses are not
        /// recorded.
        /// </summary>
        private bool inBattle;
        /// <summary>
        /// The current battle unit, which this queue subscribes to. Its ID tags consumable events.
        /// </summary>
        private IUnitBattle unit;
        private List<ISubscriber> subscribers;

        public bool IsEmpty { get { return false; }}
        public StaticType StaticType { get { return RENRELOR.StaticType.BattleEventQueue; } }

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
            get { return "[BattleEventQueue] " + this.name; }
            set { this.name = value; }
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
                case Message.UnitBattleGot:
                    // Unsubscribes from the previous unit first, so messages from only one unit
                    // arrive here.
                    if (unit != null)
                        unit.RemoveSubscriber(this);
                    unit = parameters.Get<IUnitBattle>(0);
                    unit.AddSubscriber(this);
                    break;
                case Message.DataResponse:
                    if (parameters.Get<DataType>(0) != DataType.Server) return;
                    var dKey = parameters.Get<DataKey>(0);
                    if (dKey != DataKey.BattleEvents)
                        return;
                    // A failed send puts the batch back at index 0, so it goes out before newer
                    // events in the next batch and order is kept.
                    if (! parameters.Get<bool>(0))
                    {
                        Debug.LogErrorFormat(this,"'{0}' can't get response from server on battle events! Try to repeat", this.name);
                        BattleEvents.InsertRange(0, processEvents);
                    }
                    // Cleared after success or failure; this frees the single in-flight slot that
                    // Sending waits on.
                    processEvents.Clear();

                    var serverData = parameters.Get<Dictionary<string, object>>(0);
                    // A battleId in the response is stored on the battle server and sent with the
                    // next request.
                    if (serverData != null && serverData.ContainsKey("battleId"))
                        RENRELOR.StaticType.BattleServer.Instance<IBattleServer>().BattleID =
                            serverData.ExtractOrDefault<int>("battleId", 0);
                    break;
                case Message.LoadMapComplete:
                    var type = parameters.Get<IMapEntity>(0);
                    inBattle = type != null && type.MapType == MapType.Battle;
                    break;
                case Message.StatisticsRedirect:
                    AddEvent(parameters.Get<IStatisticItem>(0));
                    break;
                case Message.ConsumableUsed:
                    if (!inBattle) return;
                    if (unit == null) return;
                    // Ammunition slots are not recorded. Other consumables pass the int parameter
                    // after the unit ID.
                    if (parameters.Get<ConsumableSlotType>(0) == ConsumableSlotType.Ammunition) return;
                    AddEvent(BattleEventType.UseConsumable, unit.ID, parameters.Get<int>(0));
                    break;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own factory or event list.
        /// </summary>
        protected virtual IBattleEventFactory Factory
        {
            get
            {
                if (factory == null)
                    factory = new BattleEventFactory();
                return factory;
            }
        }

        protected virtual List<IBattleEvent> BattleEvents
        {
            get
            {
                if (battleEvents == null)
                    battleEvents = new List<IBattleEvent>();
                return battleEvents;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        void OnDestroy()
        {
            DeleteInstance();
            StaticType.UI.RemoveSubscriber(this);
            StaticType.SceneManager.RemoveSubscriber(this);
            StaticType.DataHandler.RemoveSubscriber(this);
            StaticType.Statistics.RemoveSubscriber(this);
            StaticType.GameManager.RemoveSubscriber(this);
        }

        void Start()
        {
            // The data handler is subscribed to this queue so that its DataRequest events reach
            // it.
            AddSubscriber(StaticType.DataHandler.Instance());

            StaticType.UI.AddSubscriber(this);
            StaticType.SceneManager.AddSubscriber(this);
            StaticType.DataHandler.AddSubscriber(this);
            StaticType.Statistics.AddSubscriber(this);
            StaticType.GameManager.AddSubscriber(this);

            // The sending loop runs for as long as this component is enabled.
            StartCoroutine(Sending(sendingTimer));
        }
        /// <summary>
        /// Maps a statistic to an event type. Kills, Shots and Hits cast the item to a specific
        /// subclass for extra fields, so an item of another class throws. Those three also return
        /// early. Other mapped types send the value truncated to an int. Unmapped parameters stay
        /// None and are dropped.
        /// </summary>
        private void AddEvent(IStatisticItem stat)
        {
            if (!inBattle) 
                return;

            var t = BattleEventType.None;
            switch (stat.Parameter)
            {
                case StatisticParameter.Spawns:
                    t = BattleEventType.SetUnit;
                    break;
                case StatisticParameter.Capture:
                    t = BattleEventType.Capture;
                    break;
                case StatisticParameter.Crits:
                    t = BattleEventType.Crit;
                    break;
                case StatisticParameter.Deaths:
                    t = BattleEventType.Death;
                    break;
                case StatisticParameter.Kills:
                    {
                        var kill = (StatisticItemKill)stat;
                        AddEvent(stat.Parameter, BattleEventType.Kill, stat.UnitID, kill.VictimID, kill.Damage);
                    }
                    return;
                case StatisticParameter.Defense:
                    t = BattleEventType.Defence;
                    break;
                case StatisticParameter.Shots:
                    {
                        t = BattleEventType.Shot;
                        var shot = (StatisticItemShot)stat;
                        AddEvent(stat.Parameter, t, stat.UnitID, shot.ConsumableID, shot.Damage);
                    }
                    return;
                case StatisticParameter.Hits:
                    {
                        t = BattleEventType.Hit;
                        var shot = (StatisticItemHit)stat;
                        AddEvent(stat.Parameter, t, stat.UnitID, shot.VictimID, shot.ConsumableID, shot.ValueInt);
                    }
                    return;
                case StatisticParameter.Detection:
                    t = BattleEventType.Detection;
                    break;
            }
            if (t != BattleEventType.None)
                AddEvent(stat.Parameter, t, stat.UnitID, (int) stat.Value);
        }

        private void AddEvent(params object[] parameters)
        {
            // The first BattleEventType among the parameters decides whether the event is
            // whitelisted.
            if (!events.Contains(parameters.Get<BattleEventType>(0))) return;

            if (debug)
                Debug.LogWarningFormat(this, "Add event '{0}' to queue!\n{1}", 
                    parameters.Get<BattleEventType>(0), 
                    parameters.ToFullString());

            var item = Factory.Create(parameters);
            // An event the factory cannot build is logged and dropped, never queued.
            if (item == null)
            {
                Debug.LogErrorFormat(this,"Type of battle event '{0}' is not found! Please, check factory!", parameters.Get<BattleEventType>(0));
                return;
            }
            BattleEvents.Add(item);
        }

        /// <summary>
        /// Every t seconds, sends the pending queue as one batch.
        /// </summary>
        private IEnumerator Sending(float t)
        {
            while (true)
            {
                yield return new WaitForSeconds(t);
                if (BattleEvents.Count == 0)
                    continue;
                if (debug)
                {
                    for (int i = 0; i < BattleEvents.Count; i++)
                    {
                        PSYGUI.Debug(string.Format("BE[{0}]", i),
                            string.Format("[{0}][{1}][{2}]", BattleEvents[i].Time, BattleEvents[i].Type, BattleEvents[i].Data.DebugString(" ")));
                    }
                }
                if (processEvents == null)
                    processEvents = new List<IBattleEvent>();
                // A batch still in processEvents has no response yet, so nothing new is sent. This
                // keeps at most one request in flight.
                if (processEvents.Count > 0)
                {
                    Debug.LogError("Response from server did not exist yet!");
                    continue;
                }
                // The request needs the battle ID and the Photon room name, so sending waits until
                // both are available.
                if (!RENRELOR.StaticType.GameManager.Instance<IGameManager>().BattleOptionsReceived)
                    continue;
                if (PhotonNetwork.room == null)
                {
                    Debug.LogError("Photon Network Room is null! Wait for it!");
                    continue;
                }

                // The queue moves into processEvents before the request is built, so
                // GetDataEvents(false) serializes exactly this batch.
                processEvents.AddRange(BattleEvents);
                BattleEvents.Clear();
                var param = new Dictionary<string, string>
                    {
                        {"battleId", RENRELOR.StaticType.BattleServer.Instance<IBattleServer>().BattleID.ToString()},
                        {"roomName", PhotonNetwork.room.Name},
                        {"json", Json.Serialize(GetDataEvents(false))}
                    };
                Event(Message.DataRequest, DataType.Server, DataKey.BattleEvents, param);
            }
        }
        /// <summary>
        /// With false, returns the in-flight batch's data, or null if no batch list exists yet.
        /// With true, adds the pending events after the in-flight ones, returns them all and clears
        /// both lists. For example, 2 in flight and 3 pending give an array of 5.
        /// </summary>
        public Dictionary<string, object>[] GetDataEvents(bool endBattle)
        {
            if (processEvents == null)
            {
                if (!endBattle)
                    return null;
                processEvents = new List<IBattleEvent>();
            }

            if (endBattle)
                processEvents.AddRange(BattleEvents);

            Dictionary<string, object>[] arr = new Dictionary<string, object>[processEvents.Count];
            for (int i = 0; i < processEvents.Count; i++)
            {
                arr[i] = processEvents[i].Data;
            }

            if (endBattle)
            {
                processEvents.Clear();
                BattleEvents.Clear();
            }
            return arr;
        }
    }
}
