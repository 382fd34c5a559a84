/*
 * The game's side of a networked battle (StaticType.GameManager), a service of the first scene that
 * stays for the whole game. It connects to Photon, keeps the unit the player takes into battle (the
 * hangar sets it before the battle scene loads, the unit selection at each spawn) and tells its
 * subscribers with Message.UnitBattleGot. Once a map (the hangar first) is loaded it signs the player in to
 * Photon as its profile: the profile's player id, which the game takes for the Photon player's ID (the key of
 * its tank), and its name as the Photon nick.
 *
 * In a battle room it gives this client its team (the team the master's list has fewer players in)
 * once the battle scene's master is there. The team is kept after the battle, for the results shown
 * in the hangar, and forgotten when the next battle map is loaded.
 * CreateVehicle puts a tank on the map: the unit's prefab from Resources (or the default vehicle
 * prefab when the unit names none that exists) is instantiated through Photon at a spawn point of the
 * tank's team, given its TankData and registered with the battle controller and the team manager; a
 * tank the player had before is removed (Message.UnitBattleDestroyed). Subscribers then get
 * Message.UnitBattleCreated with the tank and the dispatcher EventId.TankJoinedBattle; for the player's
 * own tank the battle layout is asked for (Message.LayoutRequest ARPage.Battle), which closes the unit selection.
 *
 * A spawn point is any active scene object named SpawnPoint_0 (team 0) or SpawnPoint_1 (team 1); the
 * first one with no tank within a few metres is taken, its position and rotation used.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using RENRELOR;
using UnityEngine;

public class GameManager : MonoBehaviour, IGameManager
{
    private const float SpawnPointClearance = 5f;

    [SerializeField]
    private string photonRoomVersion = "1.0";
    [SerializeField]
    private string defaultVehiclePrefab = "Vehicles/Vehicle";
    [SerializeField]
    private string spawnPointName = "SpawnPoint";
    [SerializeField]
    private float missileAimingDuration = 1f;

    private List<ISubscriber> subscribers;
    private int team = -1;
    private bool battleOptionsReceived;
    private int currentUnitID = -1;
    private float roomJoinTime;

    #region IStatic

    public bool IsEmpty
    {
        get { return false; }
    }

    public StaticType StaticType
    {
        get { return StaticType.GameManager; }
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
        get { return "[GameManager] " + name; }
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

    /// <summary>
    /// The subscribers at the time of sending, less those removed meanwhile. Battle scene objects
    /// that were destroyed without unsubscribing are dropped here, since this service outlives them.
    /// </summary>
    public void Event(Message message, params object[] parameters)
    {
        Subscribers.RemoveAll(subscriber => subscriber is Object && (Object)subscriber == null);
        ISubscriber[] current = Subscribers.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            if (Subscribers.Contains(current[i]))
            {
                current[i].Reaction(message, parameters);
            }
        }
    }

    public void Reaction(Message message, params object[] parameters)
    {
        switch (message)
        {
            case Message.LoadMapComplete:
                PhotonNetwork.AuthValues = new AuthenticationValues(ProfileInfo.playerId.ToString());
                PhotonNetwork.player.NickName = ProfileInfo.PlayerName;
                IMapEntity map = parameters.Get<IMapEntity>(0);
                if (map == null || map.IsBattle)
                {
                    team = -1;
                }
                LeaveBattle();
                break;
        }
    }

    #endregion

    #region IGameManager

    public MapId CurrentMap
    {
        get
        {
            IMapEntity map = StaticContainer.SceneManager.CurrentMap;
            return map != null ? (MapId)map.ID : MapId.LoadingScene;
        }
    }

    public double TimeInRoom
    {
        get { return PhotonNetwork.inRoom ? Time.time - roomJoinTime : 0d; }
    }

    public bool BattleOptionsReceived
    {
        get { return battleOptionsReceived; }
        set { battleOptionsReceived = value; }
    }

    public int Team
    {
        get { return team; }
        set { team = value; }
    }

    public float MissileAimingDuration
    {
        get { return missileAimingDuration; }
    }

    public string PhotonRoomVersion
    {
        get { return photonRoomVersion; }
    }

    public string CurrentResourcesFolder
    {
        get { return GameData.CurInterface.ToString(); }
    }

    public int CurrentUnitID
    {
        get { return currentUnitID; }
    }

    public void ConnectToPhoton()
    {
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings(photonRoomVersion);
        }
    }

    public void SetMainVehicle(IUnitBattle vehicle)
    {
        if (vehicle == null)
        {
            return;
        }
        currentUnitID = vehicle.ID;
        Event(Message.UnitBattleGot, vehicle, ProfileInfo.playerId, vehicle.ID);
    }

    public void SetMainVehicle(IUnitHangar vehicle)
    {
        if (vehicle == null)
        {
            return;
        }
        IUnitBattle battleUnit = vehicle as IUnitBattle ?? StaticContainer.MainData.GetUnitBattle(vehicle.ID);
        if (battleUnit != null)
        {
            SetMainVehicle(battleUnit);
        }
        else
        {
            currentUnitID = vehicle.ID;
        }
    }

    public void CreateVehicle(TankData vehicleData, int id, bool onClick = true)
    {
        if (vehicleData == null)
        {
            return;
        }

        Transform spawnPoint = FindSpawnPoint(vehicleData.teamId);
        if (spawnPoint == null)
        {
            Debug.LogError(Description + ": no " + spawnPointName + "_" + vehicleData.teamId + " on the map, the tank starts at the origin.", this);
        }
        Vector3 position = spawnPoint != null ? spawnPoint.position : Vector3.zero;
        Quaternion rotation = spawnPoint != null ? spawnPoint.rotation : Quaternion.identity;

        GameObject instance = PhotonNetwork.Instantiate(PrefabPath(vehicleData.UnitBattle), position, rotation, 0,
            new object[] { vehicleData.playerId, id });
        if (instance == null)
        {
            return;
        }
        VehicleController vehicle = instance.GetComponent<VehicleController>();
        if (vehicle == null)
        {
            Debug.LogError(Description + ": the vehicle prefab has no VehicleController.", this);
            Destroy(instance);
            return;
        }

        IBattleController battle = StaticContainer.BattleController;
        VehicleController previous = null;
        if (battle.Units != null)
        {
            battle.Units.TryGetValue(vehicleData.playerId, out previous);
        }

        vehicle.Init(vehicleData);
        battle.AddData(vehicleData.playerId, vehicle, vehicleData, BattleStatisticsManager.Get(vehicleData.playerId));
        if (vehicle.IsMine)
        {
            battle.SetMainVehicle(vehicle);
        }

        if (previous != null && previous != vehicle)
        {
            Event(Message.UnitBattleDestroyed, previous);
            Destroy(previous.gameObject);
        }

        StaticContainer.TeamManager.UnitCreated(vehicle);
        Dispatcher.Send(EventId.TankJoinedBattle, new EventInfo_I(vehicleData.playerId));
        Event(Message.UnitBattleCreated, vehicle);
        if (vehicle.IsMine)
        {
            Event(Message.LayoutRequest, ARPage.Battle);
        }
    }

    #endregion

    #region Battle

    private void AssignTeam()
    {
        int[] members = StaticContainer.Master.GetTeamMembers(null);
        team = members != null && members.Length > 1 && members[1] < members[0] ? 1 : 0;
        battleOptionsReceived = true;
        roomJoinTime = Time.time;
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "team", team } });
    }

    private void LeaveBattle()
    {
        battleOptionsReceived = false;
    }

    private string PrefabPath(IUnitBattle unit)
    {
        if (unit != null && !string.IsNullOrEmpty(unit.Prefab) && Resources.Load<GameObject>(unit.Prefab) != null)
        {
            return unit.Prefab;
        }
        return defaultVehiclePrefab;
    }

    private Transform FindSpawnPoint(int teamId)
    {
        string pointName = spawnPointName + "_" + teamId;
        Transform first = null;
        foreach (GameObject candidate in FindObjectsOfType<GameObject>())
        {
            if (candidate.name != pointName)
            {
                continue;
            }
            if (first == null)
            {
                first = candidate.transform;
            }
            if (IsClear(candidate.transform.position))
            {
                return candidate.transform;
            }
        }
        return first;
    }

    private static bool IsClear(Vector3 point)
    {
        Dictionary<int, VehicleController> units = StaticContainer.BattleController.Units;
        if (units == null)
        {
            return true;
        }
        foreach (VehicleController unit in units.Values)
        {
            if (unit != null && unit.IsAvailable && Vector3.Distance(unit.transform.position, point) < SpawnPointClearance)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region Unity

    private void Awake()
    {
        DontDestroyOnLoad(this);
        SaveInstance();
    }

    private void Start()
    {
        StaticType.SceneManager.AddSubscriber(this);
        AddSubscriber(StaticContainer.UI);
        AddSubscriber(StaticContainer.Statistics);
    }

    private void Update()
    {
        if ((team < 0 || !battleOptionsReceived) && PhotonNetwork.inRoom && StaticContainer.Contains(StaticType.Master))
        {
            AssignTeam();
        }
    }

    private void OnLeftRoom()
    {
        LeaveBattle();
    }

    private void OnDestroy()
    {
        DeleteInstance();
        StaticType.SceneManager.RemoveSubscriber(this);
    }

    #endregion
}
