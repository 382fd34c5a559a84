/*
 * Provides one do-nothing object that satisfies many of the game's manager interfaces at once, so
 * code can hold a non-null reference before real managers exist. Most members return a default:
 * zero, false, null, an empty collection, or a fixed value such as -1 or MapId.LoadingScene. Many
 * also log a console note naming the member that was reached. Auto-properties keep whatever is
 * assigned, while setters with empty bodies discard it. SaveInstance and DeleteInstance register
 * and clear the object in StaticContainer under StaticType.Empty, and IsEmpty returns true so
 * callers can recognize it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Matchmaking;
namespace RENRELOR
{
    /// <summary>
    /// One instance can be handed out for any of these interfaces, so callers should check IsEmpty
    /// rather than expect useful data.
    /// </summary>
    public class Empty : IMaster, IStatistics, IUI, ITeamManager, IRankSystem, IPlayerData, ISceneManager, IConnector, IMainData, IGameManager, IUnitClassIndicators, IBaseDispatcher, IMainCamera, IBattleController, IGameController
    {
        #region Team
        /// <summary>
        /// Returns default(Status) without looking at any condition, so the array may be null or
        /// empty.
        /// </summary>
        public Status CheckConditions(ICondition[] condition)
        {
            return default(Status);
        }

        /// <summary>
        /// The bracketed text is logged in orange through ColoredDebug, and the progress reported
        /// is Clamper.Zero.
        /// </summary>
        public Clamper GetProgress(ICondition condition)
        {
            ColoredDebug.Log("[Try task GetProgress in empty entity!] ",null, "orange");
            return Clamper.Zero;
        }

        /// <summary>
        /// Weapon, Primary and Secondary are plain auto-properties, so values assigned to them are
        /// kept and read back unchanged.
        /// </summary>
        public int Weapon { get;set; }

        public int Primary { get; set; }

        public int Secondary { get; set; }
        #endregion Team
        #region GameManager
        /// <summary>
        /// Returns null, not an empty array, so callers that iterate the result must check for null
        /// first.
        /// </summary>
        public int[] GetTeamMembers(TankData newPlayer)
        {
            return null;
        }


        /// <summary>
        /// TeamDamage, Respawn, TimeToClose, Stage and Team are plain auto-properties that keep
        /// what is assigned.
        /// </summary>
        public bool TeamDamage { get; set; }

        public bool Respawn { get; set; }
  

        public int TimeToClose { get; set; }

        /// <summary>
        /// Each read builds a new Clamper(0, 0) and the setter discards its value, so assigning a
        /// timer has no effect.
        /// </summary>
        public Clamper Timer { get { return new Clamper(0, 0); } set { } }

        public Stage Stage { get; set; }

        /// <summary>
        /// SetStage does not touch the Stage property; Stage changes only through its own setter.
        /// </summary>
        public void SetStage(Stage stage)
        {

        }

        /// <summary>
        /// Choose, UnitCreated, AddScore, Victory and Defeat accept their arguments and change
        /// nothing.
        /// </summary>
        public void Choose(int id)
        {

        }

        public void UnitCreated(IUnitBehaviour unit)
        {

        }

        public int Team { get; set; }

        /// <summary>
        /// Players and TeamsInBattle return null rather than empty arrays.
        /// </summary>
        public IPlayer[] Players
        {
            get { return null; }
        }

        public ITeam[] TeamsInBattle { get { return null; } }

        /// <summary>
        /// Color.clear is fully transparent, so anything tinted with it for any team becomes
        /// invisible.
        /// </summary>
        public Color GetColor(int team)
        {
            return Color.clear;
        }

        public void AddScore(int team)
        {

        }

        public void Victory(int team)
        {

        }

        public void Defeat(int team)
        {

        }

        /// <summary>
        /// Current is null, and GetRank logs and returns null for any index.
        /// </summary>
        public IRank Current
        {
            get { return null; }
        }

        public IRank GetRank(int index)
        {
            Debug.Log("Try GetRank empty entity!");
            return null;
        }


        public bool IsEmpty { get { return true; } }

        public StaticType StaticType { get { return StaticType.Empty; } }

        /// <summary>
        /// SaveInstance stores this object in StaticContainer under StaticType.Empty.
        /// DeleteInstance replaces it with null under the same key.
        /// </summary>
        public void SaveInstance() { StaticContainer.Set(this.StaticType, this); }

        public void DeleteInstance() { StaticContainer.Set(this.StaticType, null); }

        /// <summary>
        /// Ignores every message and its parameters.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
        }

        /// <summary>
        /// Always reads "[Empty]" and ignores assignment.
        /// </summary>
        public string Description
        {
            get { return "[Empty]"; }
            set { }
        }

        #endregion GameManager
        #region Subscribers
        /// <summary>
        /// Subscribers returns null and AddSubscriber only logs, so no subscriber is ever stored
        /// and Event reaches no one.
        /// </summary>
        public List<ISubscriber> Subscribers { get { return null; } }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // The subscriber's Description is read for the warning, so subscriber must not be null
            // here.
            Debug.LogWarning(subscriber.Description + " try add to empty entity!");
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {

        }

        /// <summary>
        /// Logs once per call and notifies no one, whatever message and parameters are passed.
        /// </summary>
        public void Event(Message type, params object[] _parameters)
        {
            Debug.Log("Try event empty entity!");
        }
        #endregion Subscribers
        #region SceneManager

        /// <summary>
        /// The public CurrentMap reports MapId.LoadingScene, while the explicit
        /// ISceneManager.CurrentMap returns null. Which one a caller gets depends on whether it
        /// holds this object through ISceneManager.
        /// </summary>
        public MapId CurrentMap
        {
            get { return MapId.LoadingScene; }
        }

        /// <summary>
        /// BattleMaps and Maps keep assigned values and start as null.
        /// </summary>
        public List<IMapEntity> BattleMaps { get; set; }

        public IMapEntity[] Maps { get; set; }

        IMapEntity ISceneManager.CurrentMap
        {
            get { return null; }
        }

        /// <summary>
        /// Always reads false and ignores assignment.
        /// </summary>
        public bool InBattle
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// HangarMap has a private setter that nothing in this class calls, so it stays null.
        /// </summary>
        public IMapEntity HangarMap { get; private set; }


        public string GetRandomMap()
        {
            Debug.Log("Try GetRandomMap empty entity!");
            return string.Empty;
        }
        #endregion SceneManager

        #region IConnector

        /// <summary>
        /// The connector properties are plain auto-properties, so reconnect data written here, such
        /// as the last room name, master id, position and rotation, is kept and readable.
        /// </summary>
        public string LastRoomName { get; set; }

        public string Login { get; set; }

        public bool FirstConnect { get; set; }

        public bool RespawnAfterReconnect { get; set; }

        public int LastMasterId { get; set; }

        public Vector3 MyLastPosition { get; set; }

        public Quaternion MyLastRotation { get; set; }

        public string GetRandomPrefab()
        {
            Debug.Log("Try GetRandomPrefab empty entity!");
            return string.Empty;

        }

        /// <summary>
        /// Only logs; afterDisconnectCallback is never invoked, so code waiting on it will not
        /// continue.
        /// </summary>
        public void ForcedDisconnect(Action afterDisconnectCallback = null)
        {
            Debug.Log("Try ForcedDisconnect empty entity!");
        }
        #endregion IConnector
        #region MainData
        /// <summary>
        /// Each getter in this region logs its bracketed name in orange before returning a default.
        /// </summary>
        public float MissileAimingDuration { get { ColoredDebug.Log("[Try MissileAimingDuration in empty entity!] ", null, "orange"); return 0f; } }

        public string PhotonRoomVersion { get { ColoredDebug.Log("[Try PhotonRoomVersion in empty entity!] ", null, "orange"); return string.Empty; } }

        /// <summary>
        /// Constructs a fresh Consumables on every read, so changes made to the returned value are
        /// not kept.
        /// </summary>
        public Consumables InstalledConsumables { get { ColoredDebug.Log("[Try InstalledConsumables in empty entity!] ", null, "orange"); return new Consumables(); } }

        /// <summary>
        /// Returns a new empty array, whereas HangarUnits below returns null.
        /// </summary>
        public IConsumableEntity[] Consumables { get { ColoredDebug.Log("[Try AllConsumables in empty entity!] ", null, "orange"); return new IConsumableEntity[0]; } }

        public IUnitHangar[] HangarUnits { get { ColoredDebug.Log("[Try Vehicles in empty entity!] ", null, "orange"); return null; } }

        public CurrencyValue ChangeNickPrice { get { ColoredDebug.Log("[Try ChangeNickPrice in empty entity!] ", null, "orange"); return new CurrencyValue(); } }

        /// <summary>
        /// Returns an empty array without logging.
        /// </summary>
        public CurrencyValue[] HangarSlotPrices { get { return new CurrencyValue[0]; } }

        /// <summary>
        /// BattleUnits has a private setter that is never called here, so it stays null.
        /// </summary>
        public IUnitBattle[] BattleUnits { get; private set; }

        public void SetMainVehicle(IUnitHangar vehicle)
        {
            ColoredDebug.Log("[Try SetMainVehicle in empty entity!] ", null, "orange");
        }

        public void ConnectToPhoton()
        {
            ColoredDebug.Log("[Try ConnectToPhoton in empty entity!] ", null, "orange");
        }

        /// <summary>
        /// This IUnitBattle overload logs in cyan, which sets it apart in the console from the
        /// orange note of the IUnitHangar overload.
        /// </summary>
        public void SetMainVehicle(IUnitBattle vehicle)
        {
            ColoredDebug.Log("[Try SetMainVehicle as IVehicleBattle in Empty!] ", null, "cyan");
        }

        public bool RatingsAvailable { get { return false; } }

        /// <summary>
        /// Reports unit id 0 after logging.
        /// </summary>
        public int CurrentUnitID { get { ColoredDebug.Log("[Try CurrentVehicleID in empty entity!] ", null, "orange"); return 0; } }

        /// <summary>
        /// Logs only; no unit is created and onClick has no effect.
        /// </summary>
        public void CreateVehicle(TankData vehicleData, int vehID, bool onClick = true)
        {
            ColoredDebug.Log("[Try CreateVehicle in empty entity!] ", null, "orange");
        }

        /// <summary>
        /// MaxLevelUnitID, Group and the two reward values are auto-properties that keep assigned
        /// values.
        /// </summary>
        public List<int> MaxLevelUnitID { get; set; }

        public int Group { get; set; }

        public CurrencyValue RewardConnectSocialNet { get; set; }

        public CurrencyValue RewardJoinToClan { get; set; }

        public IUIDailyAwards Rewards { get { return null; } }
        public int StartHangarSlots
        {
            get { return 0; }
        }
        /// <summary>
        /// Decal and camouflage lookups log and return null for any id.
        /// </summary>
        public IDecal GetDecalByID(int id)
        {
            ColoredDebug.Log("[Try GetDecalByID in empty entity!] ",null, "orange");
            return null;
        }

        public ICamouflage GetCamouflageByID(int id)
        {
            ColoredDebug.Log("[Try GetCamouflageByID in empty entity!] ", null, "orange");
            return null;
        }


        /// <summary>
        /// Reports ConsumableSlotType.None for any slot id.
        /// </summary>
        public ConsumableSlotType GetConsumableSlotTypeByID(int slotID)
        {
            ColoredDebug.Log("[Try GetConsumableSlotTypeByID in empty entity!] ", null, "orange");
            return ConsumableSlotType.None;
        }

        /// <summary>
        /// Returns -1 for the slot, while the slot-number lookups below return 0.
        /// </summary>
        public int GetSlotByType(ConsumableSlotType type, int ndx = 0)
        {
            ColoredDebug.Log("[Try GetSlotByType in empty entity!] ", null, "orange");
            return -1;
        }

        /// <summary>
        /// Builds a new empty list on each read, so items added to it are lost.
        /// </summary>
        public List<IUnitHangar> MyUnits
        {
            get { ColoredDebug.Log("[Try MyVechicles in empty entity!] ", null, "orange"); return new List<IUnitHangar>(); }
        }

        /// <summary>
        /// Logs and reports no selected hangar unit.
        /// </summary>
        public IUnitHangar SelectedHangarUnit
        {
            get { ColoredDebug.Log("[Try SelectedHangarVehicle in empty entity!] ", null, "orange"); return null; }
        }

        public List<IUIConsumable> UIConsumables { get; set; }

        /// <summary>
        /// Unlike most members, this does real work: it loads the ShellItemHolder asset at the
        /// Resources path Consumables/ActiveShellItemsDatabase. The result is null if no asset of
        /// that type exists there.
        /// </summary>
        public IShellItemHolder LoadShellItemHolder()
        {
            ShellItemHolder shellItemHolder =
                Resources.Load<ShellItemHolder>(@"Consumables/ActiveShellItemsDatabase");
            return shellItemHolder;
        }

        /// <summary>
        /// Logs as an error rather than a note, then returns a new empty list;
        /// CrewDisplayingParameters does the same.
        /// </summary>
        public List<Setting> DisplayingParameters
        {
            get
            {
                Debug.LogError("[Try DisplayingParameters in empty entity!]");
                return new List<Setting>();
            }
        }

        public List<Setting> CrewDisplayingParameters
        {
            get { Debug.LogError("[Try CrewDisplayingParameters in empty entity!]"); return new List<Setting>(); }
        }

        /// <summary>
        /// The unit and consumable lookups log and return null for any id.
        /// </summary>
        public IUnitHangar GetUnitHangar(int id)
        {
            ColoredDebug.Log("[Try GetVehicle in empty entity!] ", null, "orange");
            return null;
        }

        public IConsumableEntity GetConsumableByID(int id)
        {
            ColoredDebug.Log("[Try GetConsumableByID in empty entity!] ", null, "orange");
            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, so callers must check before iterating;
        /// GetConsumablesBySlotType behaves the same.
        /// </summary>
        public List<IConsumableEntity> GetConsumablesByUnit(int id, ConsumableSlotType slotType)
        {
            ColoredDebug.Log("[Try GetConsumableByVehicle in empty entity!] ", null, "orange");
            return null;
        }

        public List<IConsumableEntity> GetConsumablesBySlotType(ConsumableSlotType type, bool withHidden = false)
        {
            ColoredDebug.Log("[Try GetConsumablesBySlotType in empty entity!] ", null, "orange");
            return null;
        }

        public IConsumable GetConsumableBySlot(int vehID, int slotID)
        {
            ColoredDebug.Log("[Try GetConsumableBySlot in empty entity!] ", null, "orange");
            return null;
        }

        /// <summary>
        /// The slot-number conversions log and report 0 or ConsumableSlotType.None for any input.
        /// </summary>
        public int GetNumberBySloId(int slotID)
        {
            Debug.Log("Try GetNumberBySloId empty entity! ");
            return 0;
        }


        public int GetSlotIDByNumber(ConsumableSlotType typeSlot, int numberSlot)
        {
            Debug.Log("Try GetSloIDByNumber empty entity! ");
            return 0;
        }

        public int GetSlotIDByCommonNumber(int numberSlot)
        {
            Debug.Log("Try GetSlotIDByCommonNumber empty entity! ");
            return 0;
        }


        public ConsumableSlotType GetSlotTypeByNumber(int numberSlot)
        {
            Debug.Log("Try GetSlotTypeByNumber empty entity! ");
            return ConsumableSlotType.None;
        }

        public ConsumableSlotType GetSlotTypeById(int id)
        {
            Debug.Log("Try GetSlotTypeById empty entity! ");
            return ConsumableSlotType.None;
        }

        /// <summary>
        /// Reports zero slots for any type.
        /// </summary>
        public int GetSlotsCount(ConsumableSlotType type)
        {
            Debug.Log("Try GetSlotTypeById empty entity! ");
            return 0;
        }

        public IUnitBattle GetUnitBattle(int id)
        {
            Debug.Log("Try GetVehicleBattle in Empty entity! ");
            return null;
        }


        /// <summary>
        /// Returns a new empty list, whereas VehicleItems below returns null.
        /// </summary>
        public List<IUIUnit> GetUnitsByCountry(int country)
        {
            Debug.Log("Try GetVehiclesByCountry empty entity! ");
            return new List<IUIUnit>();
        }

        /// <summary>
        /// The return-from-battle and hangar-entry hooks only log, so nothing is reset or prepared.
        /// </summary>
        public void OnReturnFromBattle()
        {
            Debug.Log("Try ReturnFromBattle empty MainData! ");
        }

        public void BeforeHangarEnter()
        {
            Debug.Log("Try BeforeHangarEnter empty MainData! ");
        }

        public List<IUIUnit> VehicleItems
        {
            get { ColoredDebug.Log("[Try VehicleItems in empty entity!] ", null, "orange"); return null; }
        }

        /// <summary>
        /// Both return new empty lists on each read without logging.
        /// </summary>
        public List<ConsumableSlotType> ConsumableTypes { get { return new List<ConsumableSlotType>();} }

        public List<int> ConsumableSlotsCount { get { return new List<int>();} }

        #endregion MainData

        #region BattleController
        /// <summary>
        /// Capturer changes are ignored.
        /// </summary>
        public void AddCapturer(IUnitBehaviour unit)
        {

        }

        public void RemoveCapturer(IUnitBehaviour unit)
        {

        }

        /// <summary>
        /// These battle values are plain auto-properties that keep what is assigned.
        /// </summary>
        public bool FriendlyFire { get; set; }
        public LayerMask Mask { get; set; }
        public int Rank { get; set; }
        public Vector3 TargetPosition { get; set; }
        public Skidmarks Skidmarks { get; set; }
        public bool IsEnoughPlayers { get; set; }

        /// <summary>
        /// A new LayerMask has value 0, so it matches no layers.
        /// </summary>
        public LayerMask HitMask { get { return new LayerMask(); } }

        public IUIRanksInfo RanksInfo { get { return null; } }

        public void ExitToHangarAfterDisconnect()
        {
        }

        /// <summary>
        /// Player property changes and added player data are ignored.
        /// </summary>
        public void OnPlayerPropertiesChanged(int playerId, Hashtable properties)
        {
        }

        public void AddData(int playerID, VehicleController controller, TankData data, PlayerStat statistics)
        {
        }

        #endregion BattleController

        #region GameController

        #region Camera
        /// <summary>
        /// Scaler, CanvasCoefficient, IsSteam and PCScale keep assigned values. Canvas, CanvasRect
        /// and PCResolutionFactor have private setters not called here, so they stay null or 0.
        /// </summary>
        public UnityEngine.UI.CanvasScaler Scaler { get; set; }

        public float PCResolutionFactor { get; private set; }

        public float CanvasCoefficient { get; set; }

        public bool IsSteam { get; set; }
        public Canvas Canvas { get; private set; }

        public RectTransform CanvasRect{ get; private set; }

        public bool PCScale { get; set; }

        /// <summary>
        /// EnableListener and AddDebug do nothing.
        /// </summary>
        public void EnableListener(bool value)
        {

        }

        public void AddDebug(string value)
        {
        }

        /// <summary>
        /// Maps every position to Vector2.zero.
        /// </summary>
        public Vector2 WorldToCanvasPoint(Vector3 targetPosition)
        {
            return Vector2.zero;
        }

        /// <summary>
        /// FullScreenSale and FullScreenSaleMinTime have private setters not called here, so they
        /// stay null and 0.
        /// </summary>
        public List<IUIFullScreenSale> FullScreenSale { get; private set; }

        public int FullScreenSaleMinTime { get; private set; }

        public bool CriticalTime { get; set; }
        /// <summary>
        /// Returns null for any player id.
        /// </summary>
        public IUnitBehaviour GetUnitByPlayerID(int playerID)
        {
            return null;
        }
        #endregion Camera

        #endregion GameController

        /// <summary>
        /// Always 0.
        /// </summary>
        public double TimeInRoom { get { return 0d; } }



        #region MainCamera

        /// <summary>
        /// Always reads false and ignores assignment.
        /// </summary>
        public bool BattleOptionsReceived { get { return false; } set { } }

        /// <summary>
        /// Logs an error so that camera code reaching this object shows up in the console.
        /// </summary>
        public void Quake()
        {
            Debug.LogError("[Camera] Quake() Is Empty!");
        }

        public void SetTarget(IUnitBehaviour target)
        {
        }

        /// <summary>
        /// Returns the name of GameData.CurInterface as text, so it follows that value even though
        /// this object is otherwise empty.
        /// </summary>
        public string CurrentResourcesFolder
        {
            get
            {
                return GameData.CurInterface.ToString();
            }
        }

        /// <summary>
        /// Does nothing for any cause.
        /// </summary>
        public void EndBattle(EndBattleCause cause)
        {
        }

        public List<IStatisticItem> SummaryStats { get { return null; } }

        #region Camera
        #region Target
        /// <summary>
        /// Logs an error and returns null; SpectatorMode below likewise logs an error and reports
        /// false.
        /// </summary>
        public IUnitBehaviour CurrentTarget
        {
            get
            {
                Debug.LogError("[Camera] Try get CurrentTarget. Is Empty!");
                return null;
            }
        }
        #endregion Target

        public bool SpectatorMode
        {
            get
            {
                Debug.LogError("[Camera] Try get SpectatorMode. Is Empty!");
                return false;
            }
        }

        /// <summary>
        /// Zoom is always false and TurretIndicationZoomSqrDist is always 0.
        /// </summary>
        public bool Zoom
        {
            get
            {
                return false;
            }
        }

        public float TurretIndicationZoomSqrDist
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Forwards to Camera.main, the first enabled camera tagged MainCamera, which is null when
        /// there is none.
        /// </summary>
        public Camera Camera
        {
            get { return Camera.main; }
        }
        #endregion Camera

        #region Teammates
        /// <summary>
        /// There is never a current unit.
        /// </summary>
        public VehicleController CurrentUnit
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Units, UnitsData and GameStat read null and discard assignments, so data stored through
        /// them is lost.
        /// </summary>
        public Dictionary<int, VehicleController> Units { get { return null; } set { } }

        public Dictionary<int, TankData> UnitsData { get { return null; } set { } }

        /// <summary>
        /// Reports -1 as the player id, not 0.
        /// </summary>
        public int MyPlayerId { get { return -1; } }

        public Dictionary<int, PlayerStat> GameStat { get { return null; } set { } }

        /// <summary>
        /// Returns null for any team, including the default -1.
        /// </summary>
        public IUnitBehaviour[] GetUnitsByTeam(int team = -1)
        {
            return null;
        }

        /// <summary>
        /// This overload logs, unlike the IUnitBehaviour overload above, which is silent.
        /// </summary>
        public void UnitCreated(int playerId, int team, int unitID)
        {
            ColoredDebug.Log("[Try VehicleCreated in empty entity!] ", null, "orange");

        }

        public void UnitDestroyed(int playerID, int unitID)
        {
            ColoredDebug.Log("[Try VehicleDestroyed in empty entity!] ", null, "orange");
        }

        #endregion Teammates

        #region Stat
        /// <summary>
        /// Each statistics helper returns null regardless of its input.
        /// </summary>
        public List<IStatisticItem> SummStatByParameter(List<IStatisticItem> statisticItems)
        {
            return null;
        }

        public List<IStatisticItem> SummStatByUnitID(List<IStatisticItem> statisticItems)
        {
            return null;
        }

        public IStatisticItem GetStatByParameter(StatisticParameter parameter)
        {
            return null;
        }

        public List<IStatisticItem> GetStatByParameter(List<IStatisticItem> statisticItems, StatisticParameter parameter)
        {
            return null;
        }

        public List<IStatisticItem> GetStatByUnitID(List<IStatisticItem> statisticItems, int unitID)
        {
            return null;
        }

        #endregion Stat
        /// <summary>
        /// This overload is silent, unlike the two SetMainVehicle overloads above, which log.
        /// </summary>
        public void SetMainVehicle(VehicleController vehicleController)
        {
        }

        /// <summary>
        /// Does nothing for either kind of exit.
        /// </summary>
        public void ExitToHangar(bool normalExit)
        {
        }
        #endregion MainCamera

        #region StatisticsManager




        /// <summary>
        /// Returns null for any area and period, as GetRatingsPlaces does.
        /// </summary>
        public IUIRatings GetRatings(RatingArea area, RatingPeriod period)
        {
            return null;
        }

        public void UnitAimed(IUnitBehaviour aimed)
        {
        }

        public void UnitAimed(IUnitBehaviour aimed, bool isMe)
        {
        }

        public IUIRatingsPlaces GetRatingsPlaces() { return null;  }
        /// <summary>
        /// BattleEnded reads false and discards assignment; HasAliveUnits is always false.
        /// </summary>
        public bool BattleEnded { get { return false; } set { } }

        public bool HasAliveUnits { get { return false; } }

        public void RequestUnitSelection(WindowShowCause cause)
        {
        }
        #endregion StatisticsManager
    }
}
