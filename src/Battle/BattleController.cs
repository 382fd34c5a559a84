/*
 * The battle in progress, one in each battle scene (StaticType.BattleController): its tanks by player
 * id with their data and figures, the player's own tank, the battle clock and the active abilities.
 *
 * The clock runs once the master has started the battle (Stage.Battle) and stops when the battle has
 * ended; at zero it sends Message.Timeout to its subscribers, the game controller among them. On the
 * master, once the battle runs with the player's own tank on the map, the teams are evened with bots
 * (BotDispatcher.FillTeams) driving that tank's unit, scaled by the scene's bot ratios. The
 * static face gives the windows the seconds left (TimeRemaining, -1 outside a battle) and keeps the
 * consumables whose active time or cooldown is running, whose timers it moves on every frame.
 *
 * On EventId.TankKilled, before the other listeners (which refresh the players' rows from these
 * figures), it counts the death and the kill, gives the killer's team its score and, when
 * the player's own tank is the one destroyed, marks that unit destroyed and asks the game controller
 * for the unit selection again. ExitToHangar (also on Message.QuitToHangar from the UI) hands the
 * figures to its subscribers with Message.ToHangar, leaves the room and loads the hangar scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using RENRELOR;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleController : MonoBehaviour, IBattleController
{
    private static BattleController instance;
    private static readonly List<Consumable> activeAbilities = new List<Consumable>();

    [SerializeField]
    private int battleDuration = 600;
    [SerializeField]
    private bool friendlyFire;
    [SerializeField]
    private LayerMask hitMask = ~0;
    [SerializeField]
    private float unitSelectionDelay = 3f;
    [SerializeField]
    private BotRatios botRatios = new BotRatios();

    private List<ISubscriber> subscribers;
    private Dictionary<int, VehicleController> units = new Dictionary<int, VehicleController>();
    private Dictionary<int, TankData> unitsData = new Dictionary<int, TankData>();
    private VehicleController currentUnit;
    private Skidmarks skidmarks;
    private float timeLeft;
    private bool timeoutSent;
    private bool exiting;
    private bool teamsFilled;

    #region Static face

    /// <summary>Whole seconds left in the battle; -1 when no battle is running.</summary>
    public static int TimeRemaining
    {
        get { return instance == null ? -1 : Math.Max(0, (int)Math.Ceiling(instance.timeLeft)); }
    }

    public static void AddActiveAbility(Consumable ability)
    {
        if (ability != null && !activeAbilities.Contains(ability))
        {
            activeAbilities.Add(ability);
        }
    }

    public static void RemoveActiveAbility(Consumable ability)
    {
        activeAbilities.Remove(ability);
    }

    #endregion

    #region IStatic

    public bool IsEmpty
    {
        get { return false; }
    }

    public StaticType StaticType
    {
        get { return StaticType.BattleController; }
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

    #region ISender & ISubscriber

    public string Description
    {
        get { return "[BattleController] " + name; }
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
        if (subscriber == null || Subscribers.Contains(subscriber))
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

    public void Reaction(Message message, params object[] parameters)
    {
        switch (message)
        {
            case Message.QuitToHangar:
                ExitToHangar(true);
                break;
        }
    }

    #endregion

    #region IBattleController

    public bool FriendlyFire
    {
        get { return friendlyFire; }
    }

    public Skidmarks Skidmarks
    {
        get { return skidmarks; }
    }

    public Vector3 TargetPosition { get; set; }

    public LayerMask HitMask
    {
        get { return hitMask; }
    }

    public bool IsEnoughPlayers { get; set; }

    public int Rank { get; set; }

    public int MyPlayerId
    {
        get { return ProfileInfo.playerId; }
    }

    public Dictionary<int, PlayerStat> GameStat
    {
        get { return BattleStatisticsManager.Players; }
        set { BattleStatisticsManager.Players = value; }
    }

    public Dictionary<int, TankData> UnitsData
    {
        get { return unitsData; }
        set { unitsData = value ?? new Dictionary<int, TankData>(); }
    }

    public Dictionary<int, VehicleController> Units
    {
        get { return units; }
        set { units = value ?? new Dictionary<int, VehicleController>(); }
    }

    public VehicleController CurrentUnit
    {
        get { return currentUnit; }
    }

    /// <summary>The tanks of a team, or of both teams for -1.</summary>
    public IUnitBehaviour[] GetUnitsByTeam(int team = -1)
    {
        List<IUnitBehaviour> result = new List<IUnitBehaviour>();
        foreach (VehicleController unit in units.Values)
        {
            if (unit != null && unit.Data != null && (team < 0 || unit.Team == team))
            {
                result.Add(unit);
            }
        }
        return result.ToArray();
    }

    public IUnitBehaviour GetUnitByPlayerID(int playerId)
    {
        VehicleController unit;
        if (units.TryGetValue(playerId, out unit) && unit != null)
        {
            return unit;
        }
        return null;
    }

    public void SetMainVehicle(VehicleController vehicleController)
    {
        currentUnit = vehicleController;
    }

    public void AddData(int playerID, VehicleController controller, TankData data, PlayerStat statistics)
    {
        units[playerID] = controller;
        unitsData[playerID] = data;
        if (statistics != null && !GameStat.ContainsKey(playerID))
        {
            GameStat[playerID] = statistics;
        }
    }

    public void EndBattle(EndBattleCause cause)
    {
        switch (cause)
        {
            case EndBattleCause.Timeouted:
                SendTimeout();
                break;

            default:
                ExitToHangar(cause == EndBattleCause.Manually);
                break;
        }
    }

    public void ExitToHangar(bool normalExit)
    {
        if (exiting)
        {
            return;
        }
        exiting = true;

        Event(Message.ToHangar, GameStat, normalExit);

        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        IMapEntity hangar = StaticContainer.SceneManager.HangarMap;
        if (hangar == null)
        {
            Debug.LogError(Description + " has no hangar map to load.", this);
            return;
        }
        SceneManager.LoadSceneAsync(hangar.Path);
    }

    public void ExitToHangarAfterDisconnect()
    {
        ExitToHangar(false);
    }

    /// <summary>Another player's published hit points ("hl") are applied to that player's tank here.</summary>
    public void OnPlayerPropertiesChanged(int playerId, Hashtable properties)
    {
        VehicleController unit;
        if (properties == null || !units.TryGetValue(playerId, out unit) || unit == null || unit.IsMine)
        {
            return;
        }
        if (properties.ContainsKey("hl"))
        {
            unit.HPSystem.SetArmor(Convert.ToInt32(properties["hl"]), -1, false);
        }
    }

    #endregion

    #region Battle events

    private void OnUnitKilled(EventId id, EventInfo info)
    {
        EventInfo_II killed = info as EventInfo_II;
        if (killed == null)
        {
            return;
        }
        int victimId = killed.int1;
        int attackerId = killed.int2;

        BattleStatisticsManager.Add(victimId, StatisticParameter.Deaths, 1);

        VehicleController killer;
        if (attackerId != victimId && units.TryGetValue(attackerId, out killer) && killer != null)
        {
            BattleStatisticsManager.Add(attackerId, StatisticParameter.Kills, 1);
            ScoreCounter.AddKill(killer.Team);
            if (killer.IsMine)
            {
                killer.Event(Message.StatisticUpdate, StatisticParameter.Kills, victimId, 0);
            }
        }

        VehicleController victim;
        if (units.TryGetValue(victimId, out victim) && victim != null && victim.IsMine)
        {
            if (victim.UnitBattle != null)
            {
                victim.UnitBattle.IsDestroyed = true;
            }
            StartCoroutine(RequestUnitSelection());
        }
    }

    private IEnumerator RequestUnitSelection()
    {
        yield return new WaitForSeconds(unitSelectionDelay);

        IGameController gameController = StaticContainer.GameController;
        if (gameController != null && !gameController.BattleEnded)
        {
            gameController.RequestUnitSelection(WindowShowCause.UnitSelection);
        }
    }

    private void SendTimeout()
    {
        if (timeoutSent)
        {
            return;
        }
        timeoutSent = true;
        timeLeft = 0f;
        Event(Message.Timeout);
    }

    private bool ClockRunning
    {
        get
        {
            IGameController gameController = StaticContainer.GameController;
            return StaticContainer.Master.Stage == Stage.Battle && (gameController == null || !gameController.BattleEnded);
        }
    }

    #endregion

    #region Unity

    private void Awake()
    {
        instance = this;
        SaveInstance();
        activeAbilities.Clear();
        BattleStatisticsManager.ResetBattleStats();
        timeLeft = battleDuration;
    }

    private void Start()
    {
        skidmarks = FindObjectOfType<Skidmarks>();

        AddSubscriber(StaticContainer.GameController);
        AddSubscriber(StaticContainer.UI);
        AddSubscriber(StaticContainer.Statistics);
        StaticType.UI.AddSubscriber(this);

        Dispatcher.Subscribe(EventId.TankKilled, OnUnitKilled, -1);
    }

    private void Update()
    {
        Consumable[] abilities = activeAbilities.ToArray();
        for (int i = 0; i < abilities.Length; i++)
        {
            abilities[i].TimersUpdate();
        }

        if (timeoutSent || !ClockRunning)
        {
            return;
        }
        if (!teamsFilled && currentUnit != null && PhotonNetwork.isMasterClient)
        {
            teamsFilled = true;
            BotDispatcher.FillTeams(currentUnit.UnitBattle, botRatios);
        }
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0f)
        {
            SendTimeout();
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        DeleteInstance();
        activeAbilities.Clear();
        StaticType.UI.RemoveSubscriber(this);
        Dispatcher.Unsubscribe(EventId.TankKilled, OnUnitKilled);
    }

    #endregion
}
