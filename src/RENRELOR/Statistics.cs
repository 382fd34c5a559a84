/*
 * Collects combat events for the current battle as a flat list of statistic items, sums them into
 * the end-of-battle result rows, and fetches rating and player-profile statistics from the server.
 * The class is both a sender and a subscriber. Reaction receives messages from the master, scene
 * manager, data handler and UI, and Event passes item notices, server requests and layout requests
 * on to its own subscribers. The summary list is cleared when a battle map finishes loading and
 * grows with each StatisticUpdate and each spawn. The summing helpers, the condition progress
 * query and CalculateBattleStatistics all read it. Server lookups run as request/response pairs: a
 * DataRequest stores its context in fields, and the matching DataResponse reads it back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRELOR
{
    public class Statistics : MonoBehaviour, IStatistics
    {
        /// <summary>
        /// When set, the stats count and each player's stats are dumped through error-level logs.
        /// </summary>
        [SerializeField] private bool debug;
        /// <summary>
        /// Unit id of the most recent spawn; every recorded item uses it as the performer, and it
        /// stays -1 until the first UnitBattleGot.
        /// </summary>
        [SerializeField] private int selectedUnitId = -1;
        [SerializeField] private int battleId = -1;
        [Header("Debug")]
        private List<IStatisticItem> summaryStats;
        /// <summary>
        /// Rows of the battle result, in display order, set in the inspector.
        /// </summary>
        [SerializeField] private List<StatisticParameter> parametersInBattleResult;

        /// <summary>
        /// Photon player id captured on unit selection; it keys both the per-player stats and the
        /// player list lookup.
        /// </summary>
        private int playerID = -1;
        /// <summary>
        /// Id from the last PlayerStat request, kept so the response can tell whether the record
        /// belongs to the local profile.
        /// </summary>
        private int requestPlayerId = -1;
        /// <summary>
        /// Kind of score request in flight; it decides whether the response opens the rating
        /// window.
        /// </summary>
        private RequestScoresType requestScoresType;
        private List<int> selectedUnits;
        private StatisticItemFactory factory;
        /// <summary>
        /// Copy of the per-player battle stats from the last PrepareToEndBattle or ToHangar message
        /// that carried them.
        /// </summary>
        private Dictionary<int, PlayerStat> statistics;
        private IUIStatistics commonPlayerStatistics;
        private BattleResult lastbattleResult;
        /// <summary>
        /// Rating places from the last score response; null while a request is pending.
        /// </summary>
        private IUIRatingsPlaces places;
        private Dictionary<RatingPeriod, List<IUIRatings>> ratingsByPeriod;
        private IUIBattleResult calculatedBattleStatistics;
        private List<ISubscriber> subscribers;

        #region IObject implementation

        public string Description
        {
            // The setter renames the Unity object, so the getter then returns the new name behind
            // the fixed prefix.
            get { return "[Statisctics] " + name; }
            set { name = value; }
        }

        #endregion

        #region implemented abstract members of ISender

        public List<ISubscriber> Subscribers
        {
            // Created on first access, so Event and the add and remove calls never see a null
            // list.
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
            // Duplicates are ignored, so a subscriber added twice still gets each message once.
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            // Subscribers are called in the order they were added.
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        #region implemented abstract members of ISubscriber

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.UnitBattleSelected:
                    playerID = PhotonNetwork.player.ID;
                    break;
                case Message.StatisticUpdate:
                    // Each branch maps the same positional reads differently. Get<int>(0) is the
                    // victim for hits, kills and other parameters but the consumable for shots.
                    // Get<int>(1) is the consumable for hits but the damage for shots and kills.
                    // Every item is credited to selectedUnitId.
                    switch (parameters.Get<StatisticParameter>(0))
                    {
                        case StatisticParameter.Shots:
                            AddItemToSummaryShot(parameters.Get<StatisticParameter>(0), selectedUnitId, parameters.Get<int>(0), parameters.Get<int>(1));
                            break;
                        case StatisticParameter.Hits:
                            AddItemToSummaryHit(parameters.Get<StatisticParameter>(0), selectedUnitId, parameters.Get<int>(0), parameters.Get<int>(1), parameters.Get<float>(0));
                            break;
                        case StatisticParameter.Kills:
                            AddItemToSummaryKill(parameters.Get<StatisticParameter>(0), selectedUnitId, parameters.Get<int>(0), parameters.Get<int>(1));
                            break;
                        default:
                            // Other parameters, including the Victories, Defeats and Battles
                            // counters added below, take their value from the first float
                            // argument.
                            AddItemToSummary(parameters.Get<StatisticParameter>(0), selectedUnitId, parameters.Get<int>(0), parameters.Get<float>(0));
                            break;
                    }
                    break;
                case Message.ToHangar:
                    UpdateBattleState(parameters.Get<Dictionary<int, PlayerStat>>(0));
                    break;
                case Message.BattleResult:
                    // Re-enters Reaction with StatisticUpdate so the result counters follow the
                    // same path as combat items; a result that is neither Victory nor Defeat only
                    // adds a Battles item.
                    if (lastbattleResult == BattleResult.Victory)
                    {
                        Reaction(Message.StatisticUpdate, StatisticParameter.Victories, 1f);
                    }
                    else if (lastbattleResult == BattleResult.Defeat)
                    {
                        Reaction(Message.StatisticUpdate, StatisticParameter.Defeats, 1f);
                    }
                    Reaction(Message.StatisticUpdate, StatisticParameter.Battles, 1f);
                    // Recalculated after the counters are added, because PrepareToEndBattle built
                    // the rows before them; it must come before the Event so the broadcast carries
                    // the new summary.
                    CalculateBattleStatistics();
                    Event(Message.StatisticsCalculated, lastbattleResult, SummaryStats, this.calculatedBattleStatistics);
                    break;
                case Message.DataRequest:
                    switch (parameters.Get<DataType>(0))
                    {
                        case DataType.UI:
                            var horrer = parameters.Get<DataKey>(0);
                            switch (horrer)
                            {
                                case DataKey.GetScore:
                                    // Score requests are dropped silently until the hangar
                                    // tutorial is completed.
                                    if (ExtensionMethods.Instance<IProfile>(StaticType.Profile).HangarTutorialCompleted == false)
                                    {
                                        return;
                                    }
                                    requestScoresType = parameters.Get<RequestScoresType>(0);
                                    if (requestScoresType == RequestScoresType.Universal)
                                    {
                                        requestScoresType = RequestScoresType.User;
                                    }

                                    // Cleared so GetRatingsPlaces returns null until the response
                                    // arrives.
                                    places = null;

                                    RequestScores();
                                    break;
                                case DataKey.PlayerStat:
                                    requestPlayerId = parameters.Get<int>(0);
                                    var request = new Dictionary<string, int>();
                                    request.Add("playerId", this.requestPlayerId);
                                    // The server request goes to this object's subscribers, and
                                    // the answer comes back as a DataResponse with
                                    // DataKey.PlayerStat.
                                    Event(Message.DataRequest, DataType.Server, DataKey.PlayerStat, request);
                                    break;
                            }
                            break;
                    }
                    break;
                case Message.DataResponse:
                    if (parameters.Get<DataType>(0) == DataType.Server)
                    {
                        if (parameters.Get<DataKey>(0) == DataKey.GetScore)
                        {
                            var data = parameters.Get<Dictionary<string, object>>(0);
                            if (data == null)
                            {
                                Debug.LogError(name + " data == null!", this);
                                break;
                            }

                            Dictionary<string, object> stats = null;
                            // A missing stats entry keeps the ratings from the previous response,
                            // and places are still recomputed from them.
                            if (data.Extract("stats", ref stats, true) == false)
                            {
                                Debug.LogError(name + " responce stats is null!", this);
                            }
                            else
                            {
                                ratingsByPeriod = Ratings.Create(stats);
                            }

                            // GetPlaces also writes the new places to PlayerPrefs, so each
                            // response is compared against the previous one.
                            places = this.GetPlaces();

                            bool allDataAvailable = false;
                            // After a battle, the rating window opens only if some area's place
                            // improved. For example, shifts of 0 and -2 keep it closed, while a
                            // shift of 3 opens it. Every other request type always opens it.
                            if (requestScoresType == RequestScoresType.EndBattle)
                            {
                                foreach (int shift in places.Shifts.Values)
                                {
                                    if (shift > 0)
                                    {
                                        allDataAvailable = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                allDataAvailable = true;
                            }
                            Debug.Log(string.Format("{0} reacton: {1}; parameters: {2}", name, message, parameters.ToFullString()), this);
                            if (allDataAvailable)
                            {
                                Event(Message.LayoutRequest, PSYWindow.Rating, requestScoresType as object);
                            }
                        }
                        else if (parameters.Get<DataKey>(0) == DataKey.PlayerStat)
                        {
                            var isSucceeded = parameters.Get<bool>(0);
                            // On failure the previous personal statistics stay in place and no
                            // layout is requested.
                            if (isSucceeded == false)
                            {
                                Debug.LogErrorFormat(this, "Server error on 'PlayerStat'");
                                return;
                            }
                            var stat = parameters.Get<Dictionary<string, object>>(0);
                            var player = stat.ExtractOrDefault<Dictionary<string, object>>("player", null);
                            this.commonPlayerStatistics = GetPlayerStatistics(player, requestPlayerId);
                            Event(Message.LayoutRequest, ARPage.Stat, this.CommonPlayerStatistics);
                        }
                    }
                    break;
                case Message.PrepareToEndBattle:
                    // The result and player stats are stored first, since
                    // CalculateBattleStatistics reads lastbattleResult and statistics.
                    lastbattleResult = parameters.Get<BattleResult>(0);
                    UpdateBattleState(parameters.Get<Dictionary<int, PlayerStat>>(0));
                    CalculateBattleStatistics();
                    break;
                case Message.UnitBattleGot:
                    // The unit id is the second int argument; each spawn also records a Spawns
                    // item with value 1 and no victim.
                    selectedUnitId = parameters.Get<int>(1);
                    if (selectedUnits == null) selectedUnits = new List<int>();
                    selectedUnits.Add(selectedUnitId);
                    AddItemToSummary(StatisticParameter.Spawns, this.selectedUnitId, -1, 1);
                    break;
                case Message.LoadMapComplete:
                    // Only battle maps reset the summary, so loading a non-battle map keeps the
                    // last battle's items readable.
                    if (parameters.Get<IMapEntity>(0) != null && parameters.Get<IMapEntity>(0).IsBattle) Clear();
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region IStatics implementation

        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.Statistics; } }
        public void SaveInstance() { StaticContainer.Set(this.StaticType, this); }
        public void DeleteInstance() { StaticContainer.Set(this.StaticType, null); }
        public int BattleID { get { return battleId; } }
        #endregion IStatics implementation

        public Status CheckConditions(ICondition[] condition)
        {
            if (this.SummaryStats == null) return Status.InProgress;
            return Status.Failed;
        }

        public List<IStatisticItem> SummStatByParameter(List<IStatisticItem> statisticItems)
        {
            // Collapses items into one per parameter, summing values and setting the unit id to
            // -1. For example, Shots items from units 3 and 5 with values 1, 1 and 1 become one
            // Shots item of 3. Groups follow the order in which each parameter first appears.
            List<IStatisticItem> modifiedList = statisticItems.GroupBy(
                item => item.Parameter).Select(newCell =>
                {
                    var _temp = new StatisticItem();
                    _temp.Parameter = newCell.First().Parameter;
                    _temp.UnitID = -1;
                    _temp.Value = newCell.Sum(c => c.Value);
                    return (IStatisticItem)_temp;
                }).ToList();
            return modifiedList;
        }

        public List<IStatisticItem> SummStatByUnitID(List<IStatisticItem> statisticItems)
        {
            // Same sum, but per unit and parameter pair. Two Kills items of value 1 for unit 3 and
            // one for unit 5 give Kills 2 for unit 3 and Kills 1 for unit 5.
            List<IStatisticItem> modifiedList = statisticItems.GroupBy(
                item => new { item.UnitID, item.Parameter }).Select(newCell =>
                {
                    var _temp = new StatisticItem();
                    _temp.Parameter = newCell.First().Parameter;
                    _temp.UnitID = newCell.First().UnitID;
                    _temp.Value = newCell.Sum(c => c.Value);
                    return (IStatisticItem)_temp;
                }).ToList();
            return modifiedList;
        }

        private void CalculateBattleStatistics()
        {
            var items = new List<IUIStatItem>();
            var resultItems = new Dictionary<StatisticParameter, IUIStatItem>();
            List<IStatisticItem> stat = SummStatByParameter(this.SummaryStats);
            // Parameters still left in this copy got no row from the local items; they are handled
            // after the loop.
            var list = new List<StatisticParameter>();
            list.AddRange(parametersInBattleResult);
            StatisticParameter parameter;
            for (int i = 0; i < parametersInBattleResult.Count; i++)
            {
                parameter = parametersInBattleResult[i];
                resultItems[parameter] = null;
                if (parameter == StatisticParameter.Hits || parameter == StatisticParameter.Accuracy)
                {
                    // A hit's value is its damage: the row counts the hits, and accuracy is hits per shot.
                    float hits = GetStatByParameter(this.SummaryStats, StatisticParameter.Hits).Count;
                    float shots = GetStatByParameter(this.SummaryStats, StatisticParameter.Shots).Count;
                    // With 4 hits and 10 shots, the Hits row shows 4 and Accuracy shows 0.4; with
                    // no shots, accuracy is 0 instead of a division by zero.
                    resultItems[parameter] = this.factory.Create(StatisticItemType.Simple, parameter, new object[] { parameter == StatisticParameter.Hits ? hits : shots > 0 ? hits / shots : 0f });
                    items.Add(resultItems[parameter]);
                    list.Remove(parameter);
                    continue;
                }
                // A parameter with no recorded item keeps a null entry in resultItems and stays in
                // list.
                for (int j = 0; j < stat.Count; j++)
                {
                    if (parameter != stat[j].Parameter) continue;

                    resultItems[parameter] = this.factory.Create(StatisticItemType.Simple, parameter, new object[] { stat[j].Value });
                    items.Add(resultItems[parameter]);
                    list.Remove(parameter);
                }
            }

            IUIPlayer currentPlayer;
            // If the player is not found, currentPlayer stays null and the rows are not pushed.
            ExtensionMethods.Instance<IPlayerListController>(StaticType.PlayerListController).TryGetPlayer(this.playerID, out currentPlayer);
            var players = ExtensionMethods.Instance<IPlayerListController>(StaticType.PlayerListController).Players;

            if (statistics != null)
            {
                if (debug) Debug.LogError("Stats is not null: " + statistics.Count + ", me: " + this.playerID, this);
                PlayerStat playerStat;

                // The entry only gates the fill-in step; the values still come from the local
                // summary, so a parameter with no local items gets 0 here.
                if (statistics.TryGetValue(this.playerID, out playerStat))
                {
                    for (int i = 0; i < list.Count; i++)
                    {

                        parameter = list[i];
                        resultItems[parameter] = this.factory.Create(StatisticItemType.Simple, parameter, new object[] { GetStatByParameter(parameter).Value });
                        items.Add(resultItems[parameter]);
                    }


                    IUIStatItem item = null;
                    if (currentPlayer != null)
                    {
                        // The player's items are cleared before refilling so rows from an earlier
                        // calculation do not remain; values are sent as ints through ValueInt.
                        currentPlayer.ClearStatistics();
                        for (int i = 0; i < items.Count; i++)
                        {
                            item = items[i];
                            currentPlayer.ChangeStatisticItem(item.Parameter, item.ValueInt, true);
                        }
                    }
                }
            }

            // The summary object gets the result, the player list and two empty currency lists;
            // the rows reach the UI only through currentPlayer.
            calculatedBattleStatistics = new StatisticsSummary(this.lastbattleResult, players, new List<CurrencyValue>(), new List<CurrencyValue>());
        }

        public IStatisticItem GetStatByParameter(StatisticParameter parameter)
        {
            // Sums the whole summary on each call; an absent parameter yields a new item with
            // value 0 instead of null.
            List<IStatisticItem> stat = SummStatByParameter(this.SummaryStats);
            for (int i = 0; i < stat.Count; i++)
            {
                if (stat[i].Parameter == parameter)
                {
                    return stat[i];
                }
            };
            return new StatisticItem(parameter, 0);
        }
        /// <summary>
        /// Returns the raw items, not a sum, so its Count is how many times the event happened.
        /// </summary>
        public List<IStatisticItem> GetStatByParameter(List<IStatisticItem> statisticItems, StatisticParameter parameter)
        {
            return statisticItems.Where(item => item.Parameter == parameter).ToList();
        }
        public List<IStatisticItem> GetStatByUnitID(List<IStatisticItem> statisticItems, int unitID)
        {
            return statisticItems.Where(item => item.UnitID == unitID).ToList();
        }

        public Clamper GetProgress(ICondition condition)
        {
            // Passes 0, the summed value and the condition's value to Clamper; a parameter with no
            // items gives Clamper.Zero.
            if (this.SummaryStats == null) return new Clamper(0, 0, condition.Value);
            List<IStatisticItem> stat = SummStatByParameter(this.SummaryStats);
            for (int i = 0; i < stat.Count; i++)
            {
                if (condition.Parameter == stat[i].Parameter)
                {
                    return new Clamper(0, stat[i].Value, condition.Value);
                }
            }
            return Clamper.Zero;
        }

        public IUIStatistics CommonPlayerStatistics
        {
            get
            {
                return this.commonPlayerStatistics;
            }
        }

        public bool RatingsAvailable { get { return true; } }

        public List<IStatisticItem> SummaryStats
        {
            get
            {
                if (this.summaryStats == null)
                {
                    this.summaryStats = new List<IStatisticItem>();
                }
                return this.summaryStats;
            }
        }

        /// <summary>
        /// Takes a copy of the dictionary, so later changes to the caller's dictionary do not reach
        /// statistics; a null argument leaves the previous copy in place.
        /// </summary>
        private void UpdateBattleState(Dictionary<int, PlayerStat> statsFromBattle)
        {

            if (debug)
            {
                Debug.LogErrorFormat("Stat To Hangar: stats - {0}", statistics != null ? statistics.Count.ToString() : "NULL");
            }
            if (statsFromBattle != null)
            {
                statistics = new Dictionary<int, PlayerStat>(statsFromBattle);

                if (debug)
                {
                    foreach (PlayerStat stat in statistics.Values)
                    {
                        Debug.LogErrorFormat(stat.ToString());
                    }
                }
            }
        }

        private IUIStatistics GetPlayerStatistics(Dictionary<string, object> player, int playerId)
        {
            // Averages are per battle: 1200 total damage over 4 battles gives 300 average damage,
            // and 0 battles gives 0 instead of dividing by zero.
            var battleStats = player.ExtractOrDefault<Dictionary<string, object>>("battleStats", null);


            var mainParameters = new List<IUIStatItem>();
            var additionalParameters = new List<IUIStatItem>();

            int hits = battleStats.ExtractOrDefault<int>("TotalHits", 0);
            // Damage is read as an int but kept in a float so the average keeps its fraction.
            float damage = battleStats.ExtractOrDefault<int>("TotalGivenDamage", 0);
            int battles = battleStats.ExtractOrDefault<int>("BattlesCount", 0);

            int exp = player.ExtractOrDefault<int>("experience", 0);
            mainParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Victories, new object[] { (float)battleStats.ExtractOrDefault<int>("Victories", 0) }));
            mainParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Battles, new object[] { (float)battles }));
            mainParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.AverageDamage, new object[] { battles > 0 ? damage / battles : 0f }));
            // The Experience row is total experience divided by battles, while the level is
            // computed from the total.
            mainParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Experience, new object[] { battles > 0 ? (float)exp / battles : 0f }));

            additionalParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Hits, new object[] { (float)hits }));
            additionalParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Damage, new object[] { damage }));
            // Accuracy arrives as a whole percentage and is scaled to a fraction: 73 becomes 0.73.
            additionalParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Accuracy, new object[] { battleStats.ExtractOrDefault<int>("OverralAccuracy", 0) / 100f }));
            additionalParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Shots, new object[] { (float)battleStats.ExtractOrDefault<int>("TotalShoots", 0) }));
            additionalParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Kills, new object[] { (float)battleStats.ExtractOrDefault<int>("TotalFrags", 0) }));
            additionalParameters.Add(this.factory.Create(StatisticItemType.Simple, StatisticParameter.Deaths, new object[] { (float)battleStats.ExtractOrDefault<int>("TotalDeaths", 0) }));

            var level = ExtensionMethods.Instance<IProfile>(StaticType.Profile).LevelCalculator.GetLevelFromExpa(exp);
            var name = player.ExtractOrDefault<string>("nickName", null);
            // True when the requested id matches the local profile's id.
            var isMe = playerId == ExtensionMethods.Instance<IProfile>(StaticType.Profile).ID;
            var isFriend = player.ExtractOrDefault<bool>("isFriend", false);

            // Online when the corrected current timestamp is less than 30 ahead of the stored
            // value; a missing value reads as 0.
            var isOnline = (GameData.CorrectedCurrentTimeStamp - player.ExtractOrDefault<int>("1501763102", 0)) < 30;

            var result = new RENRELOR.PersonalStatistics(mainParameters, additionalParameters, isMe, level, isFriend, name, isOnline);
            return result;
        }

        public IUIRatings GetRatings(RatingArea area, RatingPeriod period)
        {
            // Returns the first ratings entry for the area in the period, or null when ratings
            // have not arrived, the period is absent or no entry matches.
            if (this.ratingsByPeriod == null) return null;

            List<IUIRatings> ratings = null;
            if (ratingsByPeriod.TryGetValue(period, out ratings) == false) return null;
            var filtered = ratings.Where(item => item.Area == area).ToArray();
            return filtered.Length <= 0 ? null : filtered[0];
        }


        /// <summary>
        /// For each area of the weekly ratings that has an entry for the local player, computes the
        /// current place and its shift since the last stored place.
        /// </summary>
        private IUIRatingsPlaces GetPlaces()
        {
            List<IUIRatings> ratings = null;
            var places = new Dictionary<RatingArea, int>();
            var shifts = new Dictionary<RatingArea, int>();
            var ratingsPlaces = new RatingsPlaces(places, shifts);

            // Without weekly ratings the result has empty dictionaries, so an end-of-battle
            // request finds no positive shift.
            if (this.ratingsByPeriod == null
                || ratingsByPeriod.TryGetValue(RatingPeriod.Week, out ratings) == false)
            {
                Debug.LogErrorFormat("Ratings by period '{0}' was not found", RatingPeriod.Week);

                return ratingsPlaces;
            }
            Debug.LogFormat("Ratings by period '{0}' was found; count '{1}'", RatingPeriod.Week, ratings.Count);

            for (int i = 0; i < ratings.Count; i++)
            {
                var ratingRea = ratings[i].Area;
                // Only the first entry with a local place counts for each area; entries without
                // one are skipped and do not block later entries for that area.
                if (places.ContainsKey(ratingRea))
                {
                    continue;
                }

                var me = ratings[i].Me;
                if (me == null)
                {
                    continue;
                }

                var placeInRating = me.Place;
                // The stored place defaults to the current one, so the first time an area is seen
                // its shift is 0. A smaller place number is better: moving from 15 to 12 gives a
                // shift of 3.
                var oldPlace = PlayerPrefs.GetInt(string.Format("Ratings_{0}", ratingRea), placeInRating);
                shifts[ratingRea] = oldPlace - placeInRating;
                places[ratingRea] = placeInRating;

                Debug.LogWarningFormat("'{0}' my place '{1}', old place '{2}'", ratingRea, placeInRating, oldPlace);

                // Saved at once, so calling this again without a new response gives shifts of 0.
                PlayerPrefs.SetInt(string.Format("Ratings_{0}", ratingRea), placeInRating);
            }

            return ratingsPlaces;
        }


        /// <summary>
        /// Null after a score request until its response is handled.
        /// </summary>
        public IUIRatingsPlaces GetRatingsPlaces()
        {
            return this.places;
        }

        #region Mono behaviour

        private void Awake()
        {
            if (this.factory == null)
            {
                this.factory = new StatisticItemFactory();
            }

            // The object survives scene loads, which keeps summaryStats across the hangar and
            // battle maps until a battle map clears it.
            DontDestroyOnLoad(this);
            // Registers in StaticContainer under StaticType.Statistics so Instance lookups can
            // reach it.
            SaveInstance();
        }

        private void Start()
        {
            // Unity calls Start after Awake. Here the object subscribes to four senders and adds
            // the data handler and UI as its own subscribers, which is how its requests reach the
            // server and its layout requests reach the UI.
            ExtensionMethods.AddSubscriber(StaticType.Master, this);
            ExtensionMethods.AddSubscriber(StaticType.SceneManager, this);
            ExtensionMethods.AddSubscriber(StaticType.DataHandler, this);
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
            this.AddSubscriber(ExtensionMethods.Instance(StaticType.DataHandler));
            this.AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
        }

        private void RequestScores()
        {

            var request = new Dictionary<string, string>();

            // Scores are requested by the local profile's player name.
            request.Add("nickName", StaticContainer.Profile.PlayerName);

            Event(Message.DataRequest, DataType.Server, DataKey.GetScore, request);
        }

        private void OnDestroy()
        {
            ExtensionMethods.RemoveSubscriber(StaticType.Master, this);
            ExtensionMethods.RemoveSubscriber(StaticType.SceneManager, this);
            ExtensionMethods.RemoveSubscriber(StaticType.DataHandler, this);
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);

            // Empties the StaticType.Statistics slot in StaticContainer.
            this.DeleteInstance();
        }


        #endregion

        private void Clear()
        {
            if (this.SummaryStats != null)
            {
                // Empties the list in place, so references taken earlier from SummaryStats see it
                // empty too.
                this.SummaryStats.Clear();
            }
        }

        private void AddItemToSummaryHit(StatisticParameter parameter, int performerId, int victimId, int consumableId, float damage)
        {
            // Each add method creates the item, announces it with StatisticsRedirect, then appends
            // it to the summary. A hit carries its damage as the first argument, while shots and
            // kills carry 1.
            var item = this.factory.Create(parameter, new object[] { damage, performerId, victimId, consumableId });
            Event(Message.StatisticsRedirect, item);
            SummaryStats.Add(item);
        }

        private void AddItemToSummaryShot(StatisticParameter parameter, int performerId, int consumableId, int damage)
        {
            var item = this.factory.Create(parameter, new object[] { 1f, performerId, consumableId, damage });
            Event(Message.StatisticsRedirect, item);
            SummaryStats.Add(item);
        }

        private void AddItemToSummaryKill(StatisticParameter parameter, int performerId, int victimId, int damage)
        {
            var item = this.factory.Create(parameter, new object[] { 1f, performerId, victimId, damage });
            Event(Message.StatisticsRedirect, item);
            SummaryStats.Add(item);
        }

        /// <summary>
        /// Generic items take the performer, the victim and the value, with the value last.
        /// </summary>
        private void AddItemToSummary(StatisticParameter parameter, int performerId, int victimId, float value)
        {
            var item = this.factory.Create(parameter, new object[] { performerId, victimId, value });
            Event(Message.StatisticsRedirect, item);
            SummaryStats.Add(item);
        }
    }
}
