/*
 * Turns a finished battle's statistics into currency awards and shows them in the battle result
 * window. Award tables come from the serialized arrays or from LoadFromServer, and are turned into
 * lookup dictionaries on first use. When the statistics system sends StatisticsCalculated,
 * Reaction builds the result with CalculateBasePoints, CalculateRatio and the currency and VIP
 * ratios. If LastServerAward, LastServerRating and LastServerSpend were set, the server's figures
 * are used instead. It then sends layout requests to its subscribers, credits the profile when no
 * server award was set, and clears the server values so the next battle starts without them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
    public class Awards : MonoBehaviour, IAwards
    {
        [SerializeField] private bool debug;
        /// <summary>
        /// awards gives, for each statistic, the currency amount earned per unit of that statistic.
        /// ratios gives multipliers that CalculateRatio sums into a bonus. currency and vip give
        /// per-currency multipliers for the normal and premium results. awardCurrencies limits
        /// which currencies collect base points at all.
        /// </summary>
        [SerializeField] private float ratingRatio=0.038f;
        [SerializeField] private AwardParameter[] awards;
        [SerializeField] private AwardRatio[] ratios;
        [SerializeField] private CurrencyValue[] currency;
        [SerializeField] private CurrencyValue[] vip;
        [SerializeField] private CurrencyType[] awardCurrencies;

        /// <summary>
        /// Caches built once from the serialized arrays by the getters below and never rebuilt.
        /// LoadFromServer replaces the arrays but not these caches, so it must run before the first
        /// result is calculated for its values to take effect.
        /// </summary>
        private Dictionary<StatisticParameter, AwardParameter> awardsDictionary;
        private Dictionary<StatisticParameter, float> awardRatios;
        private Dictionary<CurrencyType, float> currencyRatios;
        private Dictionary<CurrencyType, float> vipRatios;
        private List<ISubscriber> subscribers;

        /// <summary>
        /// Set from outside before StatisticsCalculated arrives. While LastServerAward is non-null,
        /// CalculateResultParams uses these server values instead of the local formula. Reaction
        /// resets all three to null after each result.
        /// </summary>
        public CurrencyValue[] LastServerSpend { get;set;}
        public CurrencyValue[] LastServerAward { get;set;}
        public CurrencyValue LastServerRating { get;set;}

        /// <summary>
        /// Entries whose ParameterType is None are skipped. Dictionary.Add throws on a repeated
        /// parameter. The other caches use the indexer instead, where a later entry of the same key
        /// replaces an earlier one.
        /// </summary>
        private Dictionary<StatisticParameter, AwardParameter> AwardsDictionary
        {
            get
            {
                if (awardsDictionary == null)
                {
                    awardsDictionary = new Dictionary<StatisticParameter, AwardParameter>();
                    for (int a = 0; a < awards.Length; a++)
                    {
                        if (awards[a].ParameterType != StatisticParameter.None)
                        {
                            awardsDictionary.Add(awards[a].ParameterType, awards[a]);
                        }
                    }
                }
                return awardsDictionary;
            }
        }

        private Dictionary<CurrencyType, float> CurrencyRatios
        {
            get
            {
                if (currencyRatios == null)
                {
                    currencyRatios = new Dictionary<CurrencyType, float>();
                    for (int a = 0; a < currency.Length; a++)
                    {
                        currencyRatios[currency[a].Type] = currency[a].Amount;
                    }
                }
                return currencyRatios;
            }
        }

        private Dictionary<CurrencyType, float> VIPRatios
        {
            get
            {
                if (vipRatios == null)
                {
                    vipRatios = new Dictionary<CurrencyType, float>();
                    for (int a = 0; a < vip.Length; a++)
                    {
                        vipRatios[vip[a].Type] = vip[a].Amount;
                    }
                }
                return vipRatios;
            }
        }

        private Dictionary<StatisticParameter, float> AwardRatios
        {
            get
            {
                if (awardRatios == null)
                {
                    awardRatios = new Dictionary<StatisticParameter, float>();
                    for (int a = 0; a < ratios.Length; a++)
                    {
                        awardRatios[ratios[a].Parameter] = ratios[a].Value;
                    }
                }
                return awardRatios;
            }
        }

        /// <summary>
        /// The setter renames the component's GameObject, and the getter reads that name back with
        /// a prefix.
        /// </summary>
        public string Description
        {
            get { return "[Awards] " + this.name; }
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

        /// <summary>
        /// Duplicates are ignored, so each subscriber gets an event once per Event call.
        /// </summary>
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

        /// <summary>
        /// Passes the message and its parameters to every subscriber in list order.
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
                case Message.StatisticsCalculated:
                    // The hangar layout is requested whether or not the hangar tutorial is done.
                    // The result window is only shown after it.
                    Event(Message.LayoutRequest, ARPage.Hangar);

                    if (StaticType.Profile.Instance<IProfile>().HangarTutorialCompleted)
                    {
                        // Read before the server fields are cleared below. CalculateResultParams
                        // branches on the same field, so this flag and the shown result agree on
                        // which source was used.
                        bool serverAward = LastServerAward != null;
                        IUIBattleResult result = CalculateResultParams(parameters);
                        Event(Message.LayoutRequest, PSYWindow.BattleResult, result);
                        if (!serverAward)
                            CreditAward(StaticType.Profile.Instance<IProfile>().IsVip ? result.PremiumValues : result.NormalValues);
                    }

                    // Cleared after each result so server values from one battle never feed the
                    // next one's calculation.
                    LastServerAward = null;
                    LastServerRating = null;
                    LastServerSpend = null;
                    StaticType.Profile.Instance<IProfile>().CheckTutorial();
                    StaticType.Profile.Instance<IProfile>().CheckRankUps();

                    StaticType.Statistics.Instance().Reaction(Message.DataRequest, DataType.UI,
                                                              DataKey.GetScore, RequestScoresType.EndBattle);
                    var res = parameters.Get<BattleResult>(0);
                    // Only a victory triggers the profile's CheckRate call.
                    if (res == BattleResult.Victory) StaticType.Profile.Instance<IProfile>().CheckRate();
                    break;
            }
        }

        /// <summary>
        /// With no award from the server, the profile is credited the award the result shows.
        /// </summary>
        private void CreditAward(List<CurrencyValue> award)
        {
            for (int i = 0; i < award.Count; i++)
            {
                StaticType.Profile.Instance<IProfile>().ChangeBalance(new CurrencyValue(award[i].Type, -award[i].Amount));
            }
        }

        public void SetRatingRatio(float val)
        {
            ratingRatio = val;
        }

        /// <summary>
        /// Each element must be a Dictionary&lt;string, object&gt;, or the cast throws. A missing
        /// "currency" key defaults to Silver and a missing "value" to 0.
        /// </summary>
        private CurrencyValue[] GetCurrencyFromListObject(List<object> list)
        {
            CurrencyValue[] array = new CurrencyValue[list.Count];
            for (int i = 0; i < array.Length; i++)
            {
                var dict = (Dictionary<string, object>)list[i];
                array[i] = new CurrencyValue(dict.ExtractOrDefault("currency", CurrencyType.Silver),
                    dict.ExtractOrDefault("value", 0f));
            }
            return array;
        }

        /// <summary>
        /// A null list returns null rather than an empty array.
        /// </summary>
        public AwardParameter[] GetAwardParametersFromList(List<object> awardParameters)
        {
            if (awardParameters == null)
                return null;

            AwardParameter[] array = new AwardParameter[awardParameters.Count];
            for (int i = 0; i < array.Length; i++)
            {
                var dict = (Dictionary<string, object>)awardParameters[i];
                // The parameter arrives as an int and is cast to the enum. A missing key gives 0.
                var statParameter = (StatisticParameter)dict.ExtractOrDefault("parameter",0);
                var awardFor = GetCurrencyFromListObject(dict.ExtractOrDefault<List<object>>("awardForStats", null));
                array[i] = new AwardParameter(statParameter, awardFor);
            }
            return array;
        }

        /// <summary>
        /// Replaces the four award arrays from the server keys awardParameters, awardRatios,
        /// currencyRatios and currencyVIPRatios. The cached dictionaries built from them are not
        /// reset here.
        /// </summary>
        public virtual void LoadFromServer(Dictionary<string, object> serverData)
        {
            var awardForStatsServerList = serverData.ExtractOrDefault<List<object>>("awardParameters", null);
            awards = GetAwardParametersFromList(awardForStatsServerList);

            var awardsServerList = serverData.ExtractOrDefault<List<object>>("awardRatios", null);

            ratios = new AwardRatio[awardsServerList.Count];
            for (int i = 0; i < ratios.Length; i++)
            {
                var dict = (Dictionary<string, object>) awardsServerList[i];
                var par = (StatisticParameter)dict.ExtractOrDefault<int>("parameter", 0);
                var val = dict.ExtractOrDefault<float>("value", 0f);
                ratios[i] = new AwardRatio(par, val);
            }

            currency = GetCurrencyFromListObject(serverData.ExtractOrDefault<List<object>>("currencyRatios", null));
            vip = GetCurrencyFromListObject(serverData.ExtractOrDefault<List<object>>("currencyVIPRatios", null));
        }

        /// <summary>
        /// Sums base award points per currency over all statistic items. Each item's value is
        /// multiplied by the award table's amount and by its unit's saved ExpaFactor.
        /// </summary>
        private Dictionary<CurrencyType, CurrencyValue> CalculateBasePoints(List<IStatisticItem> stat)
        {
            var basePointsDictionary = new Dictionary<CurrencyType, CurrencyValue>();
            int c; // counter
            // Every award currency starts at 0. Currencies in the award tables that are not in
            // awardCurrencies fail the TryGetValue below and are ignored.
            for (c = 0; c < awardCurrencies.Length; c++)
            {
                basePointsDictionary[awardCurrencies[c]] = new CurrencyValue(awardCurrencies[c], 0);
            }
            AwardParameter par = null;
            IStatisticItem item = null;
            Dictionary<StatisticParameter, AwardParameter> awardDict = null;
            // Maps each unit to the ExpaFactor it had when first seen in this statistic list.
            Dictionary<IUnitHangar, float> units = new Dictionary<IUnitHangar, float>();

            for (int a = 0; a < stat.Count; a++)
            {
                item = stat[a];
                // Items with UnitID -1 belong to no unit and give no base points.
                if (item.UnitID == -1) continue;

                IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(item.UnitID);
                // The first item of each unit saves the unit's ExpaFactor and sets it to 1 on the
                // unit. Later items of the same unit still multiply by the saved value, so the
                // factor counts for this whole award while the unit is left at 1.
                if (unit != null && !units.ContainsKey(unit))
                {
                    units[unit] = unit.ExpaFactor;
                    unit.ExpaFactor = 1f;
                }
                // A unit's own award table takes precedence. The global AwardsDictionary is used
                // only for items with no unit, or when the unit has no table.
                awardDict = unit != null ? unit.AwardsDictionary : null;
                if (awardDict == null)
                    awardDict = AwardsDictionary;
                if (!awardDict.TryGetValue(item.Parameter, out par))
                    continue;
                if (par == null) continue;

                for (int b = 0; b < par.Award.Length; b++)
                {
                    CurrencyValue currencyValue;
                    if (basePointsDictionary.TryGetValue(par.Award[b].Type, out currencyValue))
                    {
                        // For example, a Kills award of 10 Silver, an item value of 3 and a saved
                        // factor of 1.5 add 10 × 3 × 1.5 = 45 Silver.
                        float val = par.Award[b].Amount * item.Value * (unit != null ? units[unit] : 1f);
                        // CurrencyValue is a reference type (it is assigned null elsewhere), so
                        // ChangeAmount updates the entry held in the dictionary.
                        currencyValue.ChangeAmount(val);
                        if (debug) Debug.LogWarningFormat("Base award [{0}][{1}][{2}] = {3}",unit != null ? unit.Name : "", item.Parameter, currencyValue.Type, val);
                    }
                }
            }
            return basePointsDictionary;
        }

        /// <summary>
        /// Returns 1 plus the sum of ratio × value over the summed statistics. For example, Kills
        /// with ratio 0.1 and value 3 plus Captures with ratio 0.05 and value 2 give 1 + 0.3 + 0.1
        /// = 1.4.
        /// </summary>
        private float CalculateRatio(List<IStatisticItem> statForRatios)
        {
            float sum = 0;

            for (int i = 0; i < statForRatios.Count; i++)
            {
                IStatisticItem item = statForRatios[i];
                // Victories and Defeats are left out because CalculateResultParams applies the
                // victory ratio as its own separate multiplier.
                if (item.Parameter == StatisticParameter.Victories || item.Parameter == StatisticParameter.Defeats)
                    continue;
                float tempRatio = 0;
                // A parameter with no ratio leaves tempRatio at 0 and adds nothing.
                AwardRatios.TryGetValue(item.Parameter, out tempRatio);
                float val = tempRatio*item.Value;
                sum += val;
                if (debug)
                    Debug.LogWarningFormat(this,"{0}: {1}",item.Parameter, val);
            }
            if (debug) Debug.LogWarningFormat(this,"Summary Ratio: {0}", sum);
            return 1+sum;
        }

        /// <summary>
        /// Fills every list of the IUIBattleResult taken from parameters: normal and premium
        /// awards, spends, the award summary and final results. It then returns that same object.
        /// </summary>
        private IUIBattleResult CalculateResultParams(params object[] parameters)
        {
            List<IStatisticItem> stat = parameters.Get<List<IStatisticItem>>(0);
            var basePointsDictionary = CalculateBasePoints(stat);

            float ratioMultiplier = CalculateRatio(StaticContainer.Statistics.SummStatByParameter(stat));

            IUIBattleResult res = parameters.Get<IUIBattleResult>(0);
            var resultNormal = new List<CurrencyValue>(basePointsDictionary.Values.Count);
            var resultPremium = new List<CurrencyValue>(basePointsDictionary.Values.Count);
            float victoryRatio = 0;
            // The victory ratio applies only on a victory; any other outcome keeps the multiplier
            // at 1 + 0.
            if (parameters.Get<BattleResult>(0) == BattleResult.Victory)
                AwardRatios.TryGetValue(StatisticParameter.Victories, out victoryRatio);

            if (LastServerAward == null)
            {
                // For example, a base of 100 Silver with currency ratio 1.5, ratio multiplier 1.3
                // and victory ratio 0.2 goes 150, then 195, then 234. Rounding gives 234 normal,
                // and a VIP ratio of 2 gives 468 premium. Because the values are multiplied in
                // place, the base dictionary holds these final numbers afterwards.
                foreach (var currencyValue in basePointsDictionary.Values)
                {
                    float crate = 1f;
                    if (CurrencyRatios.TryGetValue(currencyValue.Type, out crate))
                        currencyValue.Multiply(crate);

                    currencyValue.Multiply(ratioMultiplier);
                    currencyValue.Multiply(1+victoryRatio);
                    // Rounding comes before the VIP multiplier, so the premium value is the
                    // rounded normal value times the VIP ratio. It is not rounded again.
                    currencyValue.SetAmount(Mathf.RoundToInt(currencyValue.Amount));

                    resultNormal.Add(currencyValue);
                    float vipCrate = 1f;
                    if (!VIPRatios.TryGetValue(currencyValue.Type, out vipCrate))
                        vipCrate = 1f;
                    // The multiplication operator produces the premium value, and the normal entry
                    // added above keeps its own amount.
                    var permVal = currencyValue * vipCrate;
                    resultPremium.Add(permVal);
                    if (debug)
                        Debug.LogWarningFormat(this, "Award {0}: {1}/{2}", currencyValue.Type,
                                           currencyValue.Amount, permVal.Amount);
                }
            }
            else
            {
                // Server award entries are summed by currency first, so repeated types become one
                // entry.
                var awardDictionary = new Dictionary<CurrencyType, CurrencyValue>();
                for (int i = 0; i < LastServerAward.Length; i++)
                {
                    CurrencyValue cV;
                    if (!awardDictionary.TryGetValue(LastServerAward[i].Type, out cV))
                    {
                        cV = new CurrencyValue(LastServerAward[i].Type, 0);
                        awardDictionary[LastServerAward[i].Type] = cV;
                    }
                    cV.Amount += LastServerAward[i].Amount;
                }
                foreach (var currencyValue in awardDictionary.Values)
                {
                    float val = 1f;
                    if (!VIPRatios.TryGetValue(currencyValue.Type, out val))
                        val = 1f;
                    // The server amount counts as the player's own tier. For example, with 100 and
                    // a VIP ratio of 2, a non-VIP player gets normal 100 and premium 200, while a
                    // VIP gets normal 50 and premium 100. The casts truncate any fraction.
                    int normalVal = (int)(!RENRELOR.StaticType.Profile.Instance<IProfile>().IsVip ? currencyValue.Amount : currencyValue.Amount / val);
                    int premiumVal = (int) (!RENRELOR.StaticType.Profile.Instance<IProfile>().IsVip? currencyValue.Amount*val : currencyValue.Amount);
                    resultNormal.Add(new CurrencyValue(currencyValue.Type, normalVal));
                    resultPremium.Add(new CurrencyValue(currencyValue.Type, premiumVal));
                }
                // The server rating is added unchanged to both lists.
                if (LastServerRating != null)
                {
                    resultNormal.Add(LastServerRating);
                    resultPremium.Add(LastServerRating);
                }
            }

            res.NormalValues = resultNormal;
            res.PremiumValues = resultPremium;
            res.SpendValues = new List<CurrencyValue>();
            res.SpendPremiumValues = new List<CurrencyValue>();

            // Silver and Gold spends always exist, at 0 when the server sent none.
            var spendDictionary = new Dictionary<CurrencyType, CurrencyValue>();
            spendDictionary[CurrencyType.Silver] = new CurrencyValue(CurrencyType.Silver, 0);
            spendDictionary[CurrencyType.Gold] = new CurrencyValue(CurrencyType.Gold, 0);

            var premiumSpendDictionary = new Dictionary<CurrencyType, CurrencyValue>();
            premiumSpendDictionary[CurrencyType.Silver] = new CurrencyValue(CurrencyType.Silver, 0);
            premiumSpendDictionary[CurrencyType.Gold] = new CurrencyValue(CurrencyType.Gold, 0);

            res.SpendValues.Add(spendDictionary[CurrencyType.Silver]);
            res.SpendValues.Add(spendDictionary[CurrencyType.Gold]);
            res.SpendPremiumValues.Add(premiumSpendDictionary[CurrencyType.Silver]);
            res.SpendPremiumValues.Add(premiumSpendDictionary[CurrencyType.Gold]);

            if (LastServerSpend != null)
            {
                for (int i = 0; i < LastServerSpend.Length; i++)
                {
                    // Each server spend entry must be Silver or Gold, because the indexer throws
                    // KeyNotFoundException for any other type. A repeated type keeps its last
                    // amount, and the normal and premium spends are always equal.
                    spendDictionary[LastServerSpend[i].Type].Amount = LastServerSpend[i].Amount;
                    premiumSpendDictionary[LastServerSpend[i].Type].Amount = LastServerSpend[i].Amount;
                }
            }

            // The awards are keyed by currency for the spend lookup below. Silver and Gold start
            // at 0, so a currency missing from the award still gives a result of minus its spend.
            var warGamingMoneys = new Dictionary<CurrencyType, CurrencyValue>();
            var warGamingMoneysPremium = new Dictionary<CurrencyType, CurrencyValue>();

            warGamingMoneys[CurrencyType.Silver] = new CurrencyValue(CurrencyType.Silver, 0);
            warGamingMoneys[CurrencyType.Gold] = new CurrencyValue(CurrencyType.Gold, 0);
            warGamingMoneysPremium[CurrencyType.Silver] = new CurrencyValue(CurrencyType.Silver, 0);
            warGamingMoneysPremium[CurrencyType.Gold] = new CurrencyValue(CurrencyType.Gold, 0);

            for (int i = 0; i < resultNormal.Count; i++)
            {
                // A later award entry of the same currency replaces an earlier one.
                warGamingMoneys[resultNormal[i].Type] = resultNormal[i];
            }

            for (int i = 0; i < resultPremium.Count; i++)
            {
                warGamingMoneysPremium[resultPremium[i].Type] = resultPremium[i];
            }
            
            CurrencyValue awardSilver = new CurrencyValue(CurrencyType.Silver, 0);
            if (!warGamingMoneys.TryGetValue(CurrencyType.Silver, out awardSilver))
            {
                warGamingMoneys[CurrencyType.Silver] = awardSilver;
            }

            CurrencyValue awardPremiumSilver = new CurrencyValue(CurrencyType.Silver, 0);
            if (!warGamingMoneysPremium.TryGetValue(CurrencyType.Silver, out awardPremiumSilver))
            {
                warGamingMoneysPremium[CurrencyType.Silver] = awardPremiumSilver;
            }

            // The award summary lists always show Silver from the calculated award and Gold fixed
            // at 0.
            res.AwardPremiumValues = new List<CurrencyValue>();
            res.AwardPremiumValues.Add(warGamingMoneysPremium[CurrencyType.Silver]);
            res.AwardPremiumValues.Add(new CurrencyValue(CurrencyType.Gold, 0));
            res.AwardValues = new List<CurrencyValue>();
            res.AwardValues.Add(warGamingMoneys[CurrencyType.Silver]);
            res.AwardValues.Add(new CurrencyValue(CurrencyType.Gold, 0));            
            
            res.ResultValues= new List<CurrencyValue>();
            CurrencyValue value = null;
            // Spends are turned negative in place, and each result is the award plus that negative
            // spend. For example, a Silver award of 234 and a spend of 50 give a spend of -50 and
            // a result of 184. A Gold spend of 5 with no Gold award gives -5.
            for (int i = 0; i < res.SpendValues.Count; i++)
            {
                float negVal = -res.SpendValues[i].Amount;
                float resVal = negVal;
                res.SpendValues[i].Amount = negVal;
                if(warGamingMoneys.TryGetValue( res.SpendValues[i].Type, out value))
                    resVal = value.Amount + negVal;

                res.ResultValues.Add(new CurrencyValue(res.SpendValues[i].Type, resVal));
            }

            res.ResultPremiumValues = new List<CurrencyValue>();
            // Same steps as above for the premium lists, using the premium award values.
            for (int i = 0; i < res.SpendPremiumValues.Count; i++)
            {
                float negVal = - res.SpendPremiumValues[i].Amount;
                float resVal = negVal;
                res.SpendPremiumValues[i].Amount = negVal;
                if(warGamingMoneysPremium.TryGetValue(res.SpendPremiumValues[i].Type, out value))
                    resVal = value.Amount + negVal;
                res.ResultPremiumValues.Add(new CurrencyValue(res.SpendPremiumValues[i].Type, resVal));
            }
            return res;
        }

        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return RENRELOR.StaticType.Awards; } }

        /// <summary>
        /// Registers the instance in StaticContainer under StaticType.Awards, which is how other
        /// code reaches it through the StaticType accessors.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        /// <summary>
        /// Kept across scene loads and registered in Awake, so it is reachable before other
        /// components run their Start.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        /// <summary>
        /// The UI receives this component's layout requests, and this component receives
        /// StatisticsCalculated from the statistics system.
        /// </summary>
        void Start()
        {
            AddSubscriber(StaticType.UI.Instance());
            StaticType.Statistics.AddSubscriber(this);
        }

        /// <summary>
        /// Undoes the subscription from Start and the registration from Awake.
        /// </summary>
        void OnDestroy()
        {
            StaticType.Statistics.RemoveSubscriber(this);
            DeleteInstance();
        }
    }
} 
