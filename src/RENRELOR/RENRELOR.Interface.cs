/*
 * Declares the contracts shared across the game: neural-network activation and delta functions,
 * links between battle objects and their colliders, and hangar items such as crew, body kits,
 * camouflage and consumables. It also covers battle controllers and events, and system services
 * for connection, data transfer, effects, asset bundles and settings. Many service interfaces,
 * from the dispatchers to the game manager, combine IStatic, ISender and ISubscriber and add only
 * their own members. Consumables form a family: IConsumable holds the common members, and
 * IConsumableBattle, IConsumableEntity and IConsumableHangar each build on it with members of
 * their own. The interfaces hold no code, so all behavior comes from the implementing types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using RENRELOR;
using Action = System.Action;
using Object = UnityEngine.Object;
using ServiceSettingsKeys;
using UnityEngine.Purchasing.Security;
using SocialNetworks.Avatars;
using Tanks.Models;
using Tanks.Lobby.ClientNavigation.DataTransferObjects;


namespace RENRELOR
{
    #region NEURON NET

    /// <summary>
    /// Pairs a scalar function with its derivative at the same input. IDeltaFunction receives an
    /// implementation of it together with the neuron.
    /// </summary>
    public interface IActivationFunction
    {
        float Calculate(float input);
        float Derivative(float input);
    }
    public interface IDeltaFunction
    {
        /// <summary>
        /// Extra inputs arrive as an untyped params array, so the implementation and its callers
        /// must agree on the order and types of those inputs.
        /// </summary>
        float Calculate(IActivationFunction function, INeuron neuron, params object[] parameters);
    }

    #endregion

    #region LINKS TO GAME
    public interface IBaseDispatcher : IStatic, ISender, ISubscriber
    {
        void AddCapturer(IUnitBehaviour unit);
        void RemoveCapturer(IUnitBehaviour unit);
    }
    public interface IBuffDispatcher : IStatic, ISender, ISubscriber
    {
        bool AddBuff(IBuffController unit, Buff buff, bool fake = false);
        void StopBuffsByVehicle(IBuffController unit);
        Coroutine StartBuff(Buff buff);
        /// <summary>
        /// RemoveBuff and HasFakeBuff identify a buff by its controller, Setting type and
        /// negativity rather than by a Buff instance. AddBuff's fake flag defaults to false when
        /// omitted.
        /// </summary>
        void RemoveBuff(IBuffController unit, Setting buffType, bool isNegative);
        bool HasFakeBuff(IBuffController unit, Setting buffType, bool isNegative);
        /// <summary>
        /// These two lookups take a numeric unit id instead of an IBuffController.
        /// </summary>
        List<Buff> GetActiveBuffsByVehile(int unitID, bool isNegative);
        List<Setting> GetActiveBuffTypesByVehile(int unitID, bool isNegative);
    }
    public interface ICollidersContainer : IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// Registers one or more Unity colliders against a single ICollider owner. Removal takes
        /// only the colliders, and GetCollider returns the ICollider registered for a given
        /// collider.
        /// </summary>
        void AddCollidable(Collider[] colliders, ICollider obj);
        void AddCollidable(Collider collider, ICollider obj);
        void RemoveCollidable(Collider[] colliders);
        bool CheckOwner(Collider one, Collider two);
        ICollider GetCollider(Collider collider);
    }

    public interface IAimingBehaviour : ISubscriber
    {
        AimPointInfo AimPoint { get; set; }
        void Init(IUnitBehaviour unit);
        void Aiming();
        void ResetGunsight();
        void SetNewAimPointInfo(AimPointInfo pointInfo);
    }
    public interface ICritZoneController
    {
        float GetCoefficient(Collider collider);
    }

    public interface ICollider
    {
        bool IsMine { get; }
        TankData Data { get; }
        int Team { get; }
        Transform Transform { get; }
        GameObject GameObject { get; }
        IUnitBehaviour Unit { get; }
        void SendToContainer();
    }

    #endregion

    #region HANGAR

    public interface IBank : IStatic, ISender, ISubscriber
    {
        IUIBankItem[] Items { get; }
        IUIBankItem[] SaleItems { get; }
        bool IsInitialized { get; }
        bool Empty { get; }

        bool TypeExists(DonationType type);
        bool AvailabilityCheckDonationType(CurrencyType currencyType);
        void SendEventuiFullScreenSaleBankOffers(bool isNeedSendMessageUiFullScreenSaleBankOffers);
    }
    public interface ICrew : ISender
    {
        CurrencyValue CurrentPrice { get; }
        int CurrentLevel { get; }
        int MaxLevel { get; }
        float Progress { get; }
        bool IsUpgrading { get; }
        float BoostStep { get; }
        CurrencyValue ExpaToLevelUp { get; }
        List<IUIParameter> UIParameters { get; }
        /// <summary>
        /// The dictionary is keyed by float, so a lookup matches only a level value that is exactly
        /// equal.
        /// </summary>
        Dictionary<float, Setting> BonusLevels { get; }
        Clamper TrainingTime { get; }
    }

    

    public interface IBodyKit
    {
        int ID { get; }
        bool IsHidden { get; }
        bool IsVip { get; }
        /// <summary>
        /// Obscured values come from the anti-cheat library and are kept in obscured form in
        /// memory. They convert implicitly to and from plain int and float, which is how all six
        /// gain factors below are read.
        /// </summary>
        ObscuredInt AvailabilityLevel { get; }

        ObscuredFloat DamageGain { get; }
        ObscuredFloat RocketDamageGain { get; }
        ObscuredFloat SpeedGain { get; }
        ObscuredFloat ArmorGain { get; }
        ObscuredFloat RofGain { get; }
        ObscuredFloat IrcmRofGain { get; }

        List<ProfileInfo.Price> PricesToGroups { get; }
    }

    public interface ICamouflage : IBodyKit
    {
        List<PropertyKeyColorPair> Colors { get; }
        CurrencyValue CurrentPrice { get; }
        Dictionary<string, Color> PropertyKeysToColors { get; }
        Vector2 Tiling { get; }
        string MaskPropertyKey { get; }
        Texture TextureMask { get; }
        FXLocation CurrentType { get; set; }
        bool IsNational { get; }

        /// <summary>
        /// Takes the location explicitly, unlike PropertyKeysToColors, which has no parameter.
        /// CurrentType is a separate, settable FXLocation on the same object.
        /// </summary>
        Dictionary<string, Color> GetColorSet(FXLocation location);
    }
    public interface IChatController : IStatic, ISender, ISubscriber
    {
        ChatTab[] Tabs { get; }
        IUISmileKit[] SmileKits { get; }
        /// <summary>
        /// The dictionary is keyed by ChatTab, the same enum that Tabs lists.
        /// </summary>
        Dictionary<ChatTab, IUIChat> Chat { get; }
    }

    public interface IRolesController : IStatic, ISender, ISubscriber
    {
        bool IsAdmin { get; }
    }

    public interface IConsumable
    {
        int ID { get; }
        string Name { get; set; }
        string Description { get; set; }
        Sprite Sprite { get; }
        Sprite SpritePreview { get; }
        bool HasCamoTypes { get; }
        Status Status { get; }

        ConsumableType Type { get; set; }
        ImpactType ImpactType { get; set; }
        Clamper Amount { get; set; }
        Clamper AmountBase { get; set; }
        int SlotID { get; set; }
        bool IsGolden { get; }
        bool IsHidden { get; set; }
        bool IsActive { get; }
        ConsumableSlotType SlotType { get; set; }
        List<int> Units { get; set; }

        Settings Settings { get; set; }
        List<Buff> Buffs { get; set; }
        /// <summary>
        /// Gives the buffs as object[], the type a params object[] parameter accepts directly.
        /// </summary>
        object[] BuffsAsObjectArray { get; }
        Clamper CoolDown { get; }
        Clamper ActiveTime { get; }

        /// <summary>
        /// Callers that omit clone pass true.
        /// </summary>
        Buff GetBuff(Setting type, bool clone = true);
        /// <summary>
        /// An IConsumableEntity is itself an IConsumable, so one consumable can be initialised from
        /// an entity of the same family.
        /// </summary>
        void Init(IConsumableEntity _entity);
        void ChangeAmount(int delta);
        /// <summary>
        /// Omitting unitID passes -1. GetPrice below likewise defaults sell to false.
        /// </summary>
        void Load(int unitID = -1);
        Settings GetDeltas(IUnitHangar veh);
        List<IUIParameter> GetAppliedDeltas(IUnitHangar veh);
        Clamper GetDelta(Setting paramName, Clamper origValue);
        float GetUnDelta(Setting paramName, Clamper cur, bool origValue = false);
        void Reset();
        void Refresh();
        void SetUnit(IUnitHangar _unit);
        void AddBuff(Buff buff);
        Sprite GetSpritePreview(int camoType);
        CurrencyValue GetPrice(int vehID, bool sell = false);
    }

    public interface IConsumableBattle : IConsumable
    {
        VehicleController Owner { get; set; }
        void Use();
        void SetActive(bool val);
        void TimersUpdate();
        bool HasBuff(Setting buffType);
        bool CanUse();
    }

    public interface IConsumableEntity : IConsumable
    {
        bool ShowNotification { get; set; }
        List<int> RelationShipForTanks { get; }
        ConsumablePriceInfo[] Prices { get; set; }
        CurrencyValue CurrentPrice { get; }
        CurrencyValue SellPrice { get; }
        Setting[] BlockingNegativeBuffs { get; }
        Setting[] BlockingBuffs { get; }
        DataKey DataKey { get; }
        string KeyParameter { get; }
        string Duration { get; }
        bool IsVip { get; set; }
        int LifeTime { get; }

        void Apply(IUnitHangar veh);
        void ChangeStatus(Status newStatus);
        IConsumable GetWorkConsumable();
        IUIParameter GetParameter(Setting setting);
        List<IUIParameter> GetDamage(IUnitHangar veh);
        Clamper GetRealDamage(IUnitHangar veh);
        /// <summary>
        /// This has the same signature as IConsumable.GetDelta and hides it. A single public method
        /// in an implementing class satisfies both declarations, while explicit implementations can
        /// give them separate bodies.
        /// </summary>
        Clamper GetDelta(Setting paramName, Clamper origValue);
    }

    public interface IConsumableHangar : IConsumable
    {
        /// <summary>
        /// Repeats several IConsumableEntity members without inheriting from that interface, so
        /// code can treat the two types alike only through IConsumable.
        /// </summary>
        List<int> RelationShipForTanks { get; }
        CurrencyValue CurrentPrice { get; }
        CurrencyValue SellPrice { get; }
        DataKey DataKey { get; }
        string KeyParameter { get; }
        int LifeTime { get; }
        bool Used { get; }

        void Apply(IUnitHangar veh);
        void ChangeStatus(Status newStatus);
    }

    #endregion

    #region BATTLE

    public interface IBattleController : IStatic, ISender, ISubscriber
    {
        bool FriendlyFire { get; }
        Skidmarks Skidmarks { get; }
        Vector3 TargetPosition { get; set; }
        LayerMask HitMask { get; }
        bool IsEnoughPlayers { get; set; }
        int Rank { get; set; }
        int MyPlayerId { get; }

        Dictionary<int, PlayerStat> GameStat { get; set; }
        Dictionary<int, TankData> UnitsData { get; set; }
        Dictionary<int, VehicleController> Units { get; set; }
        VehicleController CurrentUnit { get; }

        /// <summary>
        /// Omitting team passes -1.
        /// </summary>
        IUnitBehaviour[] GetUnitsByTeam(int team = -1);
        IUnitBehaviour GetUnitByPlayerID(int playerId);
        void SetMainVehicle(VehicleController vehicleController);
        void ExitToHangar(bool normalExit);
        void EndBattle(EndBattleCause cause);
        /// <summary>
        /// The player id is the common key here. Controller, data and statistics match the value
        /// types of Units, UnitsData and GameStat.
        /// </summary>
        void AddData(int playerID, VehicleController controller, TankData data, PlayerStat statistics);
        void ExitToHangarAfterDisconnect();
        /// <summary>
        /// Fully qualified to use Photon's Hashtable, which would otherwise clash with
        /// System.Collections.Hashtable brought in by the using directives.
        /// </summary>
        void OnPlayerPropertiesChanged(int playerId, ExitGames.Client.Photon.Hashtable properties);
    }
    public interface ICondition
    {
        /// <summary>
        /// A condition pairs a StatisticParameter with an int value and a ConditionTarget of None,
        /// Enemy or Self.
        /// </summary>
        StatisticParameter Parameter { get; }
        int Value { get; }
        ConditionTarget Target { get; }
    }

    public interface IBattleEvent
    {
        StatisticParameter Parameter { get; }
        BattleEventType Type { get; }
        int Time { get; }
        Dictionary<string, object> Data { get; }
        void Init(params object[] parameters);
    }

    public interface IBattleEventFactory
    {
        /// <summary>
        /// Takes the same untyped params array shape as IBattleEvent.Init.
        /// </summary>
        IBattleEvent Create(params object[] parameters);
    }

    public interface IBattleEventQueue : IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// Returns each event as a string-keyed dictionary, the same shape as IBattleEvent.Data and
        /// IJSONSerializable.ToDictionary.
        /// </summary>
        Dictionary<string, object>[] GetDataEvents(bool endBattle);
    }

    public interface IBattleServer : IStatic, ISender, ISubscriber
    {
        int BattleID { get; set; }
        string RoomName { get; }
    }

    public interface IBattleStatistics : IStatic, ISender, ISubscriber
    {
        int GetStat(string key);
        /// <summary>
        /// Receives the statistics as a JSON string rather than as parsed data.
        /// </summary>
        void SetOverallStats(string OverallBattleStatisticsJson);
        void SetOtherBattleStats();
        void CalcOverallBattleStatistics(bool victory);
    }

    public interface IBattleTutorial : IStatic, ISender, ISubscriber
    {
        bool IsCompleted { get; }
        BattleLessons CurrentBattleLesson { get; set; }
        int[] ConsumableIds { get; }

        void AddCheckPoint(ICheckPoint checkPoint);
        void AddTutorialTarget(ITutorialTarget target);
    }

    public interface ICheckPoint : IIndicator
    {
        int ID { get; }
        Transform Transform { get; }

        void SetActive(bool value);
        void Apply();
        bool Check(Vector3 position);
    }
    #endregion

    #region INTERNAL BATTLE OBJECTS

    public interface IBuffController
    {
        int ID { get; }
        List<Setting> BlockedDebuffs { get; }
        Settings Settings { get; }
        bool IsMine { get; }
        List<Buff> ActiveBuffs { get; }
        List<Buff> ActiveDebuffs { get; }

        int OwnerID { get; }

        /// <summary>
        /// GetActiveBuff and RemoveActiveBuff take an isNegative flag, matching the split of the
        /// list into ActiveBuffs and ActiveDebuffs.
        /// </summary>
        Buff GetActiveBuff(Setting buffType, bool isNegative);
        void AddActiveBuff(Buff buff);
        void RemoveActiveBuff(Buff buff, bool isNegative);
    }

    public interface IGameController : IStatic, ISender, ISubscriber
    {
        bool BattleEnded { get; set; }

        bool HasAliveUnits { get; }

        void RequestUnitSelection(WindowShowCause cause);
    }

    public interface IHPSystem : ISender
    {
        int Armor { get; }

        Settings Settings { get; }

        /// <summary>
        /// Omitting attackerId passes -1.
        /// </summary>
        void Death(int attackerId = -1);
        /// <summary>
        /// crit defaults to false here, but ChangeHitPoints requires it to be passed explicitly.
        /// </summary>
        void SetArmor(int armor, int attacker, bool crit = false);
        void ChangeHitPoints(int damage, int attacker, bool crit);
    }

    public interface IHangarTutor : IStatic, ISender, ISubscriber
    {
        void Begin();
    }

    public interface IBattleEntity : IEntity
    {
        Settings Settings { get; set; }
    }

    public interface IBaseIndicator : IIndicator
    {
        int BaseID { get; }
        float BalanceCapturing { get; }
        string NameBase { get; }
        bool IsMine { get; }
    }

    public interface IFixedUpdate
    {
        int Frame { get; set; }

        void FixedUpdate();
    }

    public interface ICamera
    {
        Vector3 PointCorrection { get; set; }
        float FOV { get; set; }
    }

    #endregion

    #region SYSTEM

    public interface IAppsFlyerImpl : IStatic, ISender, ISubscriber
    {
        void TrackRichEvent(string eventName, Dictionary<string, string> eventValues);
    }
    public interface IAwards : IStatic, ISender, ISubscriber
    {
        CurrencyValue LastServerRating { get; set; }
        CurrencyValue[] LastServerAward { get; set; }
        CurrencyValue[] LastServerSpend { get; set; }
        void SetRatingRatio(float val);
        void LoadFromServer(Dictionary<string, object> serverData);
        AwardParameter[] GetAwardParametersFromList(List<object> awardParameters);
    }
    public interface IAssetBundlesLoader : IStatic, ISender, ISubscriber
    {
        bool Loaded { get; }

        /// <summary>
        /// T is bound by the UnityEngine.Object alias. The bundle is selected by AssetBundleType
        /// and the asset by path.
        /// </summary>
        T Get<T>(AssetBundleType type, string path) where T : Object;
        /// <summary>
        /// Delivers the sprite through the callback rather than a return value, so the result can
        /// arrive after the call returns.
        /// </summary>
        void SetSpriteByURL(string url, Action<Sprite> callback);
    }
    public interface IConnector : IStatic, ISender, ISubscriber
    {
        bool InBattle { get; set; }
        bool FirstConnect { get; }
        bool RespawnAfterReconnect { get; set; }
        int LastMasterId { get; set; }
        int Team { get; }
        string Login { get; set; }
        string LastRoomName { get; set; }
        Vector3 MyLastPosition { get; set; }
        Quaternion MyLastRotation { get; set; }

        string GetRandomPrefab();
        /// <summary>
        /// The callback is optional and defaults to null.
        /// </summary>
        void ForcedDisconnect(Action afterDisconnectCallback = null);
    }

    public interface IDataContainer : IStatic, ISender, ISubscriber
    {
        VehicleUpgrades GetModulesByUnitID(int unitID);
        void ApplyUnit(VehicleHangar vehicle);
        void ApplyCamouflage(int unitID, CamouflageEntity entity);
        void ApplyDecal(int unitID, DecalEntity entity);
        void ApplyConsumable(int unitID, IConsumableEntity entity);
        bool ConsumableInVehicle(int unitID, int consumableID, ConsumableSlotType slot);
    }
    /// <summary>
    /// Exposes the same three values that IDataContainer.ConsumableInVehicle takes as parameters,
    /// plus the InVehicle result.
    /// </summary>
    public interface IDataGetter
    {
        int UnitID { get; }
        int ConsumableID { get; }
        ConsumableSlotType Slot { get; }
        bool InVehicle { get; }
    }

    public interface IDataTransfer : ISender
    {
        DataKey DataKey { get; }
        /// <summary>
        /// All three dictionaries default to null, so Send() with no arguments is legal. Integer,
        /// string and object parameters are passed in separate maps.
        /// </summary>
        void Send(Dictionary<string, int> intParameters = null, Dictionary<string, string> stringParameters = null, Dictionary<string, object> objectParameters = null);
    }

    public interface IDevelopmentData : IStatic, ISender, ISubscriber
    {
        string Version { get; }
        string Platform { get; }
        bool DebugOn { get; }
        string PhotonVersion { get; }
    }

    public interface IEffects : IStatic, ISender, ISubscriber
    {
        Transform Container { get; }
        Resource[] Resources { get; }
        FXLocation Location { get; }

        Transform Play(int id, Vector3 position, Quaternion rotation);
        Transform Play(HitType hit, PhysicMaterial material, Vector3 point, Vector3 normal);
        /// <summary>
        /// RaycastHit already carries the hit point, normal and collider, so this overload needs
        /// only the hit type besides it.
        /// </summary>
        Transform Play(HitType hit, RaycastHit raycastHit);
    }

    public interface IEngineJet
    {
        void DrawJet(ParticleSystem[] particleSystems, float minSpeed, float maxSpeed, float minAlpha, float maxAlpha, bool disableForLowSpeed, float speed);
        ParticleSystem[] FindEffects(Transform baseRoot, string parentName);
    }

    public interface IGameManager : IStatic, ISender, ISubscriber
    {
        #region ENV VARIABLES

        MapId CurrentMap { get; }

        double TimeInRoom { get; }

        #endregion

        #region CALCULATED

		bool BattleOptionsReceived { get; set; }

        int Team { get; set; }

        float MissileAimingDuration { get; }

        string PhotonRoomVersion { get; }

        string CurrentResourcesFolder { get; }

        int CurrentUnitID { get; }

        #endregion

        void ConnectToPhoton();
        /// <summary>
        /// These overloads take a battle unit or a hangar unit. IBattleController declares its own
        /// SetMainVehicle, which takes a VehicleController.
        /// </summary>
        void SetMainVehicle(IUnitBattle vehicle);
        void SetMainVehicle(IUnitHangar vehicle);
        /// <summary>
        /// Callers that omit onClick pass true.
        /// </summary>
        void CreateVehicle(TankData vehicleData, int id, bool onClick = true);
    }

    public interface ISignal
    {
        void On();
    }

    public interface IGameSettingsApplier
    {
        void Init();
        void Apply(params object[] parameters);
        void SaveSettings();
        void LoadSettings();
    }

    public interface IGamesContainer : IStatic, ISender, ISubscriber
    {
        IUIOurGame[] Games { get; }
    }
    public interface IHighlightable
    {
        string Label { get; }
        Transform Pivot { get; }
        int Team { get; }

        void On(Color color);
        void Off();
    }
    #endregion

    #region COMMON
    public interface IJSONSerializable
    {
        Dictionary<string, object> ToDictionary();
    }
    #endregion
}
