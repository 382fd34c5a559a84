/*
 * The player's profile as the game sees it. The older layer's ProfileInfo keeps the name, the id, the
 * VIP flag and the vehicles; what it does not hold (balance, experience, bought hangar slots, the
 * side, VIP end time, tutorial flags, e-mail, daily bonus and rank state) is kept in PlayerPrefs.
 * The profile is inited when the start-up data has come (Dispatcher ServerDataReceived); it then
 * announces ProfileUpdated and the daily bonus state. After "press any key" CheckBloc leads a new
 * player through PickParty and Login (nickname) and then into the hangar. It answers the UI's
 * requests ChangeNickName, SkipNickName and PickParty through the server keys of the same names,
 * and applies the server's answers for those and for GetDaily, GetLevelUpAward, BuyVip, Register
 * and Login. Charges and credits go through ChangeBalance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public partial class Profile : MonoBehaviour, IProfile
    {
        /// <summary>
        /// A nickname shorter than this is refused (the login window asks for the same length).
        /// </summary>
        public const int MinNicknameLength = 4;

        [Header("Начальный баланс")]
        [SerializeField]
        private int startSilver = 5000;
        [SerializeField]
        private int startGold = 50;
        [SerializeField]
        private int startExpa;

        [Header("Цена смены ника")]
        [SerializeField]
        private CurrencyValue changeNickPrice = new CurrencyValue(CurrencyType.Gold, 100);

        [Header("Опыт, с которого начинается звание (1..35)")]
        [SerializeField]
        private int[] levelsExperience = new int[0];

        /// <summary>
        /// A new profile starts with the battle tutorial completed, so its first battle is an ordinary
        /// one; with the flag cleared the battle runs offline with the tutorial's tasks (BattleTutorial).
        /// </summary>
        [SerializeField]
        private bool battleTutorialCompletedOnStart = true;

        [Header("Оценка игры")]
        [SerializeField]
        private CurrencyValue rateReward = new CurrencyValue(CurrencyType.Gold, 0);
        [SerializeField]
        private string marketUrl = string.Empty;

        private List<ISubscriber> subscribers;
        private Currency balance;
        private LevelCalculator levelCalculator;
        private bool inited;
        private bool enterHangarAfterLayout;
        private bool loadTutorial;
        private int dailyIndex;
        private bool dailyObtained;
        private int awaitedRank = -1;

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.Profile; }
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

        #region ISender

        public string Description
        {
            get { return "[Profile] " + name; }
            set { name = value; }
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

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        #region IProfile

        public int ID
        {
            get { return ProfileInfo.playerId; }
        }

        public bool IsModerator
        {
            get { return false; }
        }

        public bool Inited
        {
            get { return inited; }
        }

        public bool NewUser
        {
            get { return ProfileInfo.IsNewbie; }
        }

        public int HangarSlots
        {
            get { return StaticContainer.MainData.StartHangarSlots + PlayerPrefs.GetInt("Profile_HangarSlots", 0); }
        }

        public int EmptySlots
        {
            get { return Mathf.Max(0, HangarSlots - StaticContainer.MainData.MyUnits.Count); }
        }

        public int MaxSlots
        {
            get { return StaticContainer.MainData.StartHangarSlots + StaticContainer.MainData.HangarSlotPrices.Length; }
        }

        public bool HasMaxSlots
        {
            get { return HangarSlots >= MaxSlots; }
        }

        public bool HasFreeHangarSlot
        {
            get { return EmptySlots > 0; }
        }

        /// <summary>
        /// The price of the next slot; an amount of -1 when every slot is bought.
        /// </summary>
        public CurrencyValue HangarSlotPrice
        {
            get
            {
                CurrencyValue[] prices = StaticContainer.MainData.HangarSlotPrices;
                int bought = PlayerPrefs.GetInt("Profile_HangarSlots", 0);
                return bought < prices.Length ? prices[bought] : new CurrencyValue(CurrencyType.Gold, -1);
            }
        }

        /// <summary>
        /// Seconds of VIP left.
        /// </summary>
        public int VIPTime
        {
            get { return Mathf.Max(0, (int)(PlayerPrefs.GetInt("Profile_VipEnd", 0) - GameData.CurrentTimeStamp)); }
        }

        public bool IsVip
        {
            get { return VIPTime > 0; }
        }

        public float VipExpRate
        {
            get { return 1f; }
        }

        public float VipSilverRate
        {
            get { return 1f; }
        }

        public bool IsCheater
        {
            get { return false; }
        }

        public string PlayerName
        {
            get { return ProfileInfo.PlayerName; }
        }

        public CurrencyValue ChangeNickPrice
        {
            get { return changeNickPrice; }
        }

        public Currency Balance
        {
            get
            {
                if (balance == null)
                {
                    balance = new Currency();
                    balance.Silver = PlayerPrefs.GetInt("Profile_Silver", startSilver);
                    balance.Gold = PlayerPrefs.GetInt("Profile_Gold", startGold);
                    balance.Expa = PlayerPrefs.GetInt("Profile_Expa", startExpa);
                }
                return balance;
            }
        }

        public ILevelCalculator LevelCalculator
        {
            get
            {
                if (levelCalculator == null)
                {
                    levelCalculator = new LevelCalculator(levelsExperience);
                    levelCalculator.SetExperience(PlayerPrefs.GetInt("Profile_Experience", 0));
                }
                return levelCalculator;
            }
        }

        public string PlayerEmail
        {
            get { return PlayerPrefs.GetString("Profile_Email", string.Empty); }
        }

        public bool PlayerEmailConfirmed
        {
            get { return PlayerPrefs.GetInt("Profile_EmailConfirmed", 0) == 1; }
        }

        public bool BattleTutorialCompleted
        {
            get { return PlayerPrefs.GetInt("Profile_BattleTutorialCompleted", battleTutorialCompletedOnStart ? 1 : 0) == 1; }
        }

        public bool HangarTutorialCompleted
        {
            get { return PlayerPrefs.GetInt("Profile_HangarTutorialCompleted", 0) == 1; }
            set { PlayerPrefs.SetInt("Profile_HangarTutorialCompleted", value ? 1 : 0); }
        }

        /// <summary>
        /// The region is the game server the player picked.
        /// </summary>
        public string Region
        {
            get
            {
                IServerList servers = StaticContainer.Get<IServerList>(StaticType.ServerList);
                return servers == null ? string.Empty : servers.ServerName;
            }
        }

        /// <summary>
        /// Opens the game's page in the store.
        /// </summary>
        public void OpenMarket()
        {
            if (!string.IsNullOrEmpty(marketUrl))
            {
                Application.OpenURL(marketUrl);
            }
        }

        /// <summary>
        /// Charges the value: the amount is taken from the balance (a negative amount is added).
        /// Experience added this way also counts towards the rank.
        /// </summary>
        public void ChangeBalance(CurrencyValue value)
        {
            if (value == null || value.Amount == 0)
            {
                return;
            }
            switch (value.Type)
            {
                case CurrencyType.Silver:
                    Balance.Silver -= (int)value.Amount;
                    break;
                case CurrencyType.Gold:
                    Balance.Gold -= (int)value.Amount;
                    break;
                case CurrencyType.Exp:
                    Balance.Expa -= (int)value.Amount;
                    if (value.Amount < 0)
                    {
                        LevelCalculator.SetExperience(LevelCalculator.Expa - (int)value.Amount);
                        PlayerPrefs.SetInt("Profile_Experience", LevelCalculator.Expa);
                    }
                    break;
                default:
                    return;
            }
            PlayerPrefs.SetInt("Profile_Silver", Balance.Silver);
            PlayerPrefs.SetInt("Profile_Gold", Balance.Gold);
            PlayerPrefs.SetInt("Profile_Expa", Balance.Expa);
            Event(Message.BalanceChanged, Balance);
        }

        /// <summary>
        /// Leads the player to the hangar: a player without a side picks one, a player without a
        /// name chooses one (or keeps the guest name), then the hangar opens.
        /// </summary>
        public void CheckBloc(bool loadTutorial = true)
        {
            if (PlayerPrefs.GetInt("Profile_Bloc", -1) < 0)
            {
                Event(Message.LayoutRequest, PSYWindow.PickParty);
                return;
            }
            if (PlayerPrefs.GetInt("Profile_NickChosen", 0) == 0)
            {
                Event(Message.LayoutRequest, PSYWindow.Login, GuestName);
                return;
            }
            enterHangarAfterLayout = true;
            this.loadTutorial = loadTutorial;
            StaticContainer.MainData.BeforeHangarEnter();
        }

        /// <summary>
        /// Once the battle tutorial is done, a player who has not finished the hangar tutorial is
        /// sent into it.
        /// </summary>
        public void CheckTutorial()
        {
            if (BattleTutorialCompleted && !HangarTutorialCompleted && !StaticContainer.Get(StaticType.HangarTutor).IsEmpty)
            {
                Event(Message.TutorialRequest);
            }
        }

        /// <summary>
        /// A rank the player has reached and not yet been rewarded for asks the server for its award;
        /// the answer credits it and shows the rank-up window.
        /// </summary>
        public void CheckRankUps()
        {
            int level = LevelCalculator.Level;
            int rewarded = PlayerPrefs.GetInt("Profile_Rank", level);
            if (awaitedRank >= 0 || level <= rewarded)
            {
                return;
            }
            awaitedRank = rewarded + 1;
            SendToServer(DataKey.GetLevelUpAward, "level", awaitedRank);
        }

        /// <summary>
        /// After a victory the player who has neither rated the game nor refused is asked to rate it.
        /// </summary>
        public void CheckRate()
        {
            if (PlayerPrefs.GetInt("Profile_Rated", 0) != 0 || !HangarTutorialCompleted)
            {
                return;
            }
            Event(Message.LayoutRequest, PSYWindow.RateGame, new RateGame(rateReward));
        }

        #endregion

        #region ISubscriber

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.AnyKeyPressed:
                    CheckBloc(true);
                    break;

                case Message.LayoutComplete:
                    if (enterHangarAfterLayout && parameters.Get<ARPage>(0) == ARPage.Hangar)
                    {
                        enterHangarAfterLayout = false;
                        if (loadTutorial)
                        {
                            CheckTutorial();
                        }
                        if (!dailyObtained && StaticContainer.MainData.Rewards != null && StaticContainer.MainData.Rewards.Days.Count > 0)
                        {
                            Event(Message.LayoutRequest, ARPage.DailyBonus, StaticContainer.MainData.Rewards);
                        }
                    }
                    break;

                case Message.LoadMapComplete:
                    if (parameters.Get<bool>(0) && !BattleTutorialCompleted)
                    {
                        PlayerPrefs.SetInt("Profile_BattleTutorialCompleted", 1);
                    }
                    break;

                case Message.StatisticsCalculated:
                    RecordBattle(parameters.Get<List<IStatisticItem>>(0));
                    break;

                case Message.PlayerActionRequest:
                    if (parameters.Get<PlayerActionRequest>(0) == PlayerActionRequest.RateGame)
                    {
                        RateGameAnswered(parameters.Get<int>(0));
                    }
                    break;

                case Message.DataRequest:
                    if (parameters.Get<DataType>(0) == DataType.UI)
                    {
                        UIRequest(parameters.Get<DataKey>(0), parameters);
                    }
                    break;

                case Message.DataResponse:
                    if (parameters.Get<DataType>(0) == DataType.Server)
                    {
                        ServerAnswer(parameters.Get<DataKey>(0), parameters.Get<bool>(0), parameters);
                        LocalAnswer(parameters.Get<DataKey>(0), parameters);
                    }
                    break;
            }
        }

        #endregion

        public static bool IsValidNickname(string nickname)
        {
            return !string.IsNullOrEmpty(nickname) && nickname.Length >= MinNicknameLength;
        }

        /// <summary>
        /// The name the player has until choosing one.
        /// </summary>
        private string GuestName
        {
            get { return string.IsNullOrEmpty(ProfileInfo.PlayerName) ? "Guest" + ProfileInfo.playerId : ProfileInfo.PlayerName; }
        }

        /// <summary>
        /// One more hangar slot bought.
        /// </summary>
        public void AddHangarSlot()
        {
            PlayerPrefs.SetInt("Profile_HangarSlots", PlayerPrefs.GetInt("Profile_HangarSlots", 0) + 1);
            Event(Message.ProfileUpdated);
        }

        private void UIRequest(DataKey key, object[] parameters)
        {
            switch (key)
            {
                case DataKey.ChangeNickName:
                    {
                        string nickname = parameters.Get<string>(0);
                        if (!IsValidNickname(nickname))
                        {
                            Event(Message.MessageBox, MessageBoxType.Notification, "UI_MB_IncorrectNickTitle", "UI_MB_IncorrectNickText", "UI_Ok");
                            break;
                        }
                        SendToServer(DataKey.ChangeNickName, "nickName", nickname);
                    }
                    break;

                case DataKey.SkipNickName:
                    SendToServer(DataKey.SkipNickName, "nickName", parameters.Get<string>(0) ?? GuestName);
                    break;

                case DataKey.PickParty:
                    SendToServer(DataKey.PickParty, "party", (int)parameters.Get<TankOwner>(0));
                    break;
            }
        }

        private void ServerAnswer(DataKey key, bool ok, object[] parameters)
        {
            switch (key)
            {
                case DataKey.ChangeNickName:
                case DataKey.SkipNickName:
                    {
                        string nickname;
                        Dictionary<string, string> request = parameters.Get<Dictionary<string, string>>(0);
                        if (!ok || request == null || !request.TryGetValue("nickName", out nickname))
                        {
                            break;
                        }
                        bool firstName = PlayerPrefs.GetInt("Profile_NickChosen", 0) == 0;
                        PlayerPrefs.SetInt("Profile_NickChosen", 1);
                        ProfileInfo.PlayerName = nickname;
                        ProfileInfo.SaveToServer(null);
                        Event(Message.NickChanged, nickname);
                        if (firstName)
                        {
                            CheckBloc(true);
                        }
                    }
                    break;

                case DataKey.PickParty:
                    {
                        Dictionary<string, int> request = parameters.Get<Dictionary<string, int>>(0);
                        int party;
                        if (!ok || request == null || !request.TryGetValue("party", out party))
                        {
                            break;
                        }
                        PlayerPrefs.SetInt("Profile_Bloc", party);
                        GiveFirstUnit((TankOwner)party);
                        CheckBloc(true);
                        Event(Message.SideSelected, party);
                    }
                    break;

                case DataKey.GetDaily:
                    if (ok && !dailyObtained)
                    {
                        IUIDailyAwards awards = StaticContainer.MainData.Rewards;
                        if (awards != null && dailyIndex < awards.Days.Count)
                        {
                            ChangeBalance(Credit(awards.Days[dailyIndex].Currency));
                        }
                        dailyObtained = true;
                        PlayerPrefs.SetInt("Profile_DailyIndex", dailyIndex);
                        PlayerPrefs.SetInt("Profile_DailyDate", Today);
                        Event(Message.ServerDataReceived, ServerDataType.ProfileData, dailyIndex, dailyObtained);
                    }
                    break;

                case DataKey.GetLevelUpAward:
                    if (awaitedRank < 0)
                    {
                        break;
                    }
                    if (ok)
                    {
                        int rank = awaitedRank - 1;
                        RankUp rankUp = new RankUp(awaitedRank,
                            new CurrencyValue(CurrencyType.Silver, rank * GameData.levelUpAwardCoefficientSilver),
                            new CurrencyValue(CurrencyType.Gold, rank * GameData.levelUpAwardCoefficientGold));
                        PlayerPrefs.SetInt("Profile_Rank", awaitedRank);
                        ChangeBalance(Credit(rankUp.Value1));
                        ChangeBalance(Credit(rankUp.Value2));
                        Event(Message.LayoutRequest, PSYWindow.RankUp, rankUp);
                    }
                    awaitedRank = -1;
                    if (ok)
                    {
                        CheckRankUps();
                    }
                    break;

                case DataKey.BuyVip:
                    {
                        Dictionary<string, string> request = parameters.Get<Dictionary<string, string>>(0);
                        string productCode;
                        if (ok && request != null && request.TryGetValue("productCode", out productCode))
                        {
                            BuyVip(productCode);
                        }
                    }
                    break;

                case DataKey.Register:
                case DataKey.Login:
                    {
                        Dictionary<string, string> request = parameters.Get<Dictionary<string, string>>(0);
                        string email;
                        if (ok && request != null && request.TryGetValue("email", out email))
                        {
                            PlayerPrefs.SetString("Profile_Email", email);
                            PlayerPrefs.SetInt("Profile_EmailConfirmed", key == DataKey.Login ? 1 : 0);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The picked side's first vehicle (its lowest one), if the player owns none of that side.
        /// </summary>
        private void GiveFirstUnit(TankOwner side)
        {
            List<IUnitHangar> own = StaticContainer.MainData.MyUnits;
            for (int i = 0; i < own.Count; i++)
            {
                if (own[i].Bloc == side)
                {
                    return;
                }
            }
            IUnitHangar first = null;
            IUnitHangar[] units = StaticContainer.MainData.HangarUnits;
            for (int i = 0; i < units.Length; i++)
            {
                IUIUnit unit = units[i] as IUIUnit;
                if (units[i].Bloc == side && (unit == null || !unit.IsHidden) && (first == null || units[i].Level < first.Level))
                {
                    first = units[i];
                }
            }
            if (first == null)
            {
                return;
            }
            first.ChangeStatus(Status.Bought);
            Store.SaveUnit(first);
        }

        /// <summary>
        /// A VIP product (or a silver pack) bought for game currency: its price is charged and its time (or the silver its data lists as bonus) added.
        /// </summary>
        private void BuyVip(string productCode)
        {
            IBank bank = StaticContainer.Get<IBank>(StaticType.Bank);
            if (bank == null)
            {
                return;
            }
            List<IUIBankItem> items = new List<IUIBankItem>();
            if (bank.Items != null)
            {
                items.AddRange(bank.Items);
            }
            if (bank.SaleItems != null)
            {
                items.AddRange(bank.SaleItems);
            }
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].StringID != productCode)
                {
                    continue;
                }
                if (!items[i].ForCash)
                {
                    ChangeBalance(items[i].Price);
                }
                if (items[i].Type == DonationType.Silver)
                {
                    ChangeBalance(Credit(items[i].CurrencyBonusContent));
                    return;
                }
                int start = Mathf.Max(PlayerPrefs.GetInt("Profile_VipEnd", 0), (int)GameData.CurrentTimeStamp);
                PlayerPrefs.SetInt("Profile_VipEnd", start + items[i].VipSeconds);
                ProfileInfo.IsPlayerVip = IsVip;
                ProfileInfo.SaveToServer(null);
                Event(Message.ProfileUpdated);
                return;
            }
        }

        private void RateGameAnswered(int index)
        {
            bool rate = index == 0;
            PlayerPrefs.SetInt("Profile_Rated", rate ? 1 : -1);
            if (rate)
            {
                ChangeBalance(Credit(rateReward));
                OpenMarket();
            }
        }

        private static CurrencyValue Credit(CurrencyValue value)
        {
            return value == null ? null : new CurrencyValue(value.Type, -value.Amount);
        }

        /// <summary>
        /// Today as a day number (days since 1970-01-01, UTC).
        /// </summary>
        private static int Today
        {
            get { return (int)(GameData.CurrentTimeStamp / 86400d); }
        }

        private void SendToServer(DataKey key, params object[] parameters)
        {
            object[] request = new object[parameters.Length + 2];
            request[0] = DataType.Server;
            request[1] = key;
            Array.Copy(parameters, 0, request, 2, parameters.Length);
            StaticContainer.Get(StaticType.DataHandler).Reaction(Message.DataRequest, request);
        }

        /// <summary>
        /// The start-up data has come: the profile is read, announced and the daily bonus state sent.
        /// </summary>
        private void OnServerDataReceived(EventId id, EventInfo info)
        {
            balance = null;
            levelCalculator = null;
            ProfileInfo.IsPlayerVip = IsVip;
            if (PlayerPrefs.GetInt("Profile_Rank", -1) < 0)
            {
                PlayerPrefs.SetInt("Profile_Rank", LevelCalculator.Level);
            }

            IUIDailyAwards awards = StaticContainer.MainData.Rewards;
            int lastDay = PlayerPrefs.GetInt("Profile_DailyDate", -1);
            int days = awards == null ? 0 : awards.Days.Count;
            dailyObtained = lastDay == Today;
            dailyIndex = dailyObtained ? PlayerPrefs.GetInt("Profile_DailyIndex", 0)
                : lastDay == Today - 1 && days > 0 ? (PlayerPrefs.GetInt("Profile_DailyIndex", 0) + 1) % days : 0;

            inited = true;
            Event(Message.ProfileUpdated);
            Event(Message.BalanceChanged, Balance);
            if (awards != null)
            {
                Event(Message.ServerDataReceived, ServerDataType.ProfileData, dailyIndex, dailyObtained);
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
            Dispatcher.Subscribe(EventId.ServerDataReceived, OnServerDataReceived, 5);
            ExtensionMethods.AddSubscriber(StaticType.DataHandler, this);
        }

        private void Start()
        {
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
            ExtensionMethods.AddSubscriber(StaticType.SceneManager, this);
            ExtensionMethods.AddSubscriber(StaticType.Statistics, this);
            AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
            AddSubscriber(ExtensionMethods.Instance(StaticType.Bank));
            AddSubscriber(ExtensionMethods.Instance(StaticType.NotificationDispatcher));
        }

        private void OnDestroy()
        {
            Dispatcher.Unsubscribe(EventId.ServerDataReceived, OnServerDataReceived);
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);
            ExtensionMethods.RemoveSubscriber(StaticType.DataHandler, this);
            ExtensionMethods.RemoveSubscriber(StaticType.SceneManager, this);
            ExtensionMethods.RemoveSubscriber(StaticType.Statistics, this);
            DeleteInstance();
        }

        /// <summary>
        /// What the rank-up window shows: the new rank and its two rewards.
        /// </summary>
        private class RankUp : IUIRankUp
        {
            public RankUp(int chevron, CurrencyValue value1, CurrencyValue value2)
            {
                Chevron = chevron;
                Value1 = value1;
                Value2 = value2;
            }

            public int Chevron { get; private set; }

            public CurrencyValue Value1 { get; private set; }

            public CurrencyValue Value2 { get; private set; }
        }

        /// <summary>
        /// What the rate-the-game window shows.
        /// </summary>
        private class RateGame : IUIRateGame
        {
            public RateGame(CurrencyValue reward)
            {
                Reward = reward;
            }

            public CurrencyValue Reward { get; private set; }

            public bool Full
            {
                get { return Reward != null && Reward.Amount > 0; }
            }
        }
    }
}
