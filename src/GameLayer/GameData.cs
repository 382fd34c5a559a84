/*
 * The start-up data of the game: vehicles (tanks, decals, patterns, module prices), maps, offers,
 * products, social prices, level-up award coefficients, tournament awards and the chat and ads
 * switches. There is no game server here: Load reads the JSON files shipped in
 * Resources/GameData/; the server's summary for this player is summaryData.json in the persistent
 * data folder when there is one. The component registered as StaticType.GameData sends the summary
 * data (slots, consumables, daily bonuses, reward) to its subscribers, and its notifications each
 * time the hangar has appeared (as a server's answer comes after it; the layout queue starts anew then).
 * The first time, it also has the bank announce the full-screen sales (the hangar keeps their countdown).
 */
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using RENRELOR;
using UnityEngine;

public class GameData : MonoBehaviour, IStatic, ISender, ISubscriber
{
    private const string Folder = "GameData/";

    private static GameData instance;

    private List<ISubscriber> subscribers;

    #region Data

    public static bool ServerDataReceived;

    public static Dictionary<string, object> vehiclesDataStorage;

    /// <summary>
    /// Null until the data is loaded; each entry is {"mapId", "mapLevel", "isEnabled"}.
    /// </summary>
    public static List<object> mapsList;

    public static List<object> vehicleOffersList;

    public static List<object> bankOffersList;

    public static List<object> vipsOffersList;

    public static List<object> products;

    public static Dictionary<string, object> socialPrices;

    public static int levelUpAwardCoefficientSilver;

    public static float levelUpAwardCoefficientGold;

    public static JsonPrefs tournamentAwardsJSONPrefs = new JsonPrefs(null);

    /// <summary>
    /// Unix time (seconds) at which the weekly tournament ends: the next Monday, 00:00 UTC.
    /// </summary>
    public static long weeklyTournamentEndTime;

    public static int chatMinAccessLevel;

    public static bool isTapJoyEnabled;

    public static bool isAndroidGingerBread;

    /// <summary>
    /// The folder of the interface's resources.
    /// </summary>
    public static string CurInterface = "Armada2";

    /// <summary>
    /// Unix time (seconds) now.
    /// </summary>
    public static double CurrentTimeStamp
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0; }
    }

    /// <summary>
    /// The server's unix time; this machine is the server, so it is CurrentTimeStamp.
    /// </summary>
    public static double CorrectedCurrentTimeStamp
    {
        get { return CurrentTimeStamp; }
    }

    private static Dictionary<string, object> summaryData;

    #endregion

    public static void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Reads the start-up data from the shipped files.
    /// </summary>
    public static void Load()
    {
        vehiclesDataStorage = ReadObject(Folder + "vehiclesDataStorage.json");

        Dictionary<string, object> data = ReadObject(Folder + "gameData.json");
        JsonPrefs prefs = new JsonPrefs(data);

        vehicleOffersList = prefs.ValueObjectList("vehicleOffersList");
        bankOffersList = prefs.ValueObjectList("bankOffersList");
        vipsOffersList = prefs.ValueObjectList("vipsOffersList");
        products = prefs.ValueObjectList("products");
        socialPrices = prefs.ValueObjectDict("socialPrices");
        levelUpAwardCoefficientSilver = prefs.ValueInt("levelUpAwardCoefficientSilver");
        levelUpAwardCoefficientGold = prefs.ValueFloat("levelUpAwardCoefficientGold");
        tournamentAwardsJSONPrefs = new JsonPrefs(prefs.ValueObjectDict("tournamentAwards"));
        chatMinAccessLevel = prefs.ValueInt("chatMinAccessLevel");
        isTapJoyEnabled = prefs.ValueBool("isTapJoyEnabled");

        DateTime today = DateTime.UtcNow.Date;
        int daysToMonday = ((int)DayOfWeek.Monday - (int)today.DayOfWeek + 7) % 7;

        weeklyTournamentEndTime = new DateTimeOffset(today.AddDays(daysToMonday == 0 ? 7 : daysToMonday), TimeSpan.Zero).ToUnixTimeSeconds();

        string serverSummary = Path.Combine(Application.persistentDataPath, "summaryData.json");

        summaryData = File.Exists(serverSummary) ? Json.Deserialize(File.ReadAllText(serverSummary)) as Dictionary<string, object> : ReadObject(Folder + "summaryData.json");

        mapsList = prefs.ValueObjectList("mapsList");
    }

    /// <summary>
    /// The text of a file shipped under Resources/.
    /// </summary>
    public static string ReadResource(string path)
    {
        return File.ReadAllText(Path.Combine(EngineLoop.DataPath, "Resources", path));
    }

    private static Dictionary<string, object> ReadObject(string path)
    {
        return Json.Deserialize(ReadResource(path)) as Dictionary<string, object> ?? new Dictionary<string, object>();
    }

    /// <summary>
    /// The registered GameData component; one is made when the scene holds none.
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GameData").AddComponent<GameData>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Sends the summary data to the subscribers: the slots ({"startAmount", "slots"}), the
    /// summary ({"consumables"}), the daily bonuses and the reward for joining a social network.
    /// </summary>
    public void SendSummaryData()
    {
        JsonPrefs prefs = new JsonPrefs(summaryData);

        Event(Message.ServerDataReceived,
            ServerDataType.SummaryData,
            prefs.ValueObjectDict("slots"),
            prefs.ValueObjectDict("summary"),
            prefs.ValueObjectList("dailies"),
            prefs.ValuePrice("reward"));
    }

    #region IStatic

    public bool IsEmpty
    {
        get { return false; }
    }

    public StaticType StaticType
    {
        get { return StaticType.GameData; }
    }

    public void SaveInstance()
    {
        StaticContainer.Set(StaticType, this);
    }

    public void DeleteInstance()
    {
        StaticContainer.Set(StaticType, null);
    }

    public string Description
    {
        get { return "[GameData]" + name; }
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

    /// <summary>
    /// Once the hangar has appeared, the server's notifications (the summary's "notifications": each
    /// {"id", "header", "text", "imageUri", "buttons": [{"button", "action": {"value"}}]}) are sent on;
    /// the first time, the bank announces the full-screen sales.
    /// </summary>
    public void Reaction(Message message, params object[] parameters)
    {
        if (message == Message.WindowAppeared && parameters.Get<PSYWindow>(0) == PSYWindow.Hangar)
        {
            Event(Message.ServerDataReceived, ServerDataType.Notifications, new JsonPrefs(summaryData).ValueObjectList("notifications"));
            if (StaticContainer.UI.FullScreenSale == null)
            {
                StaticContainer.Get<IBank>(StaticType.Bank).SendEventuiFullScreenSaleBankOffers(true);
            }
        }
    }

    #endregion

    private void Awake()
    {
        instance = this;

        DontDestroyOnLoad(this);

        SaveInstance();

        StaticType.UI.AddSubscriber(this);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }

        DeleteInstance();

        StaticType.UI.RemoveSubscriber(this);
    }
}
