/*
 * A tank in battle: the player's own, another player's or a bot's. GameManager.CreateVehicle makes it
 * from the vehicle prefab and hands it its TankData (Init); the parts the battle code looks for are
 * found on the object or, where the prefab lacks them, made here (InitComponents): a body with the
 * turret, cannon, shot point and cannon end; a hull collider; the camera point; HitPointsSystem,
 * TurretController, AimingBehaviour, Aimer, CritZoneController, physics, effect and sound parts.
 *
 * The player's own tank listens to the input service: the Horizontal and Vertical axes steer and
 * drive it (speed and turn rate from its MovingSpeed and TurnSpeed parameters; MovingSpeed is in
 * km/h, its Current shows the present speed), Fire1 fires while held, Slot_1 and Slot_2 choose the
 * shell, Slot_3 to Slot_5 use the consumables of those slots and CruiseControl keeps it driving
 * forward. The camera sends it the point the player looks at, which the turret and the cannon turn
 * to. Other tanks aim through AimingBehaviour; a bot fires at what it aims at. The player's own tank
 * tells its subscribers (the sight) with Message.UnitAimed whether an enemy is in its sight.
 *
 * Hits reach ChangeHitPoints; each change of hit points is passed on to the tank's subscribers as
 * Message.Hit, and at zero the hit point system's Death ends the tank: EventId.TankKilled goes out
 * with the tank's and the killer's player ids. While the tank stands inside an enemy base it is a
 * capturer of the base dispatcher. The tank's player id (TankData.playerId) is its OwnerID and its
 * key in the battle controller's units.
 */
using System.Collections.Generic;
using RENRELOR;
using RENRELOR.NET;
using UnityEngine;

public class VehicleController : MonoBehaviour, IUnitBehaviour, IUnitIndicator, IBuffController, ICollider
{
    private const float KilometresPerHour = 1f / 3.6f;
    private const float DefaultBaseRadius = 20f;
    private const float BotFireAngle = 3f;

    #region Inspector

    /// <summary>Parameters used where the unit's own data has none (or zero).</summary>
    [SerializeField]
    private Settings defaultSettings = new Settings();
    [SerializeField]
    private Vector3 hullSize = new Vector3(3f, 2f, 6f);
    [SerializeField]
    private float turretHeight = 1.6f;
    [SerializeField]
    private float cannonLength = 5f;
    [SerializeField]
    private Vector3 cameraPointOffset = new Vector3(0f, 3f, -8f);
    [SerializeField]
    private float indicatorHeight = 4f;
    [SerializeField]
    private float reverseSpeedFactor = 0.5f;
    [SerializeField]
    private float accelerationTime = 2f;
    [SerializeField]
    private int hitMask = ~0;
    [SerializeField]
    private LayerMask checkObstacleMask = 0;
    [SerializeField]
    private int enemyLayerMask = ~0;

    #endregion

    #region Fields

    private List<ISubscriber> subscribers;
    private TankData data;
    private IUnitBattle unitBattle;
    private SettingsContainer settingsContainer;
    private HitPointsSystem hpSystem;
    private TurretController turretController;
    private AimingBehaviour aimingBehaviour;
    private Aimer aimer;
    private CritZoneController critZoneController;
    private ISubscriber[] fxParts;
    private PhotonView photonView;
    private VehicleWeapon weapon;
    private Transform body;
    private Transform hull;
    private Transform cameraPoint;
    private Consumables installedBattleConsumables = new Consumables();
    private IConsumableBattle currentShell;

    private readonly List<Buff> activeBuffs = new List<Buff>();
    private readonly List<Buff> activeDebuffs = new List<Buff>();
    private readonly List<Setting> blockedBuffs = new List<Setting>();
    private readonly List<Setting> blockedDebuffs = new List<Setting>();

    private bool available;
    private bool isMine;
    private bool detected;
    private bool marked;
    private bool aimedAtEnemy;
    private bool inputSubscribed;

    private float throttle;
    private float steering;
    private bool cruiseControl;
    private float speed;
    private int moveState;
    private int steerState;
    private bool triggerHeld;

    private Vector3 targetPoint;
    private bool hasTargetPoint;
    private Vector3 lastHitPoint;

    private bool capturing;
    private TeamBase[] teamBases;

    #endregion

    #region Battle data

    /// <summary>Takes the tank's data: its parameters, consumables and owner, and makes it ready to fight.</summary>
    public void Init(TankData tankData)
    {
        InitComponents();

        data = tankData;
        unitBattle = tankData.UnitBattle;
        name = "Vehicle_" + tankData.playerId;

        Settings settings = tankData.settings != null ? tankData.settings.Clone() : new Settings();
        for (int i = 0; i < defaultSettings.Count; i++)
        {
            Setting setting = defaultSettings.GetName(i);
            if (!settings.Contains(setting) || settings[setting].Max <= 0f)
            {
                settings.Add(setting, defaultSettings[i].Clone());
            }
        }
        settingsContainer.SetSettings(settings);
        Settings[Setting.HP, true].Refresh();
        Settings[Setting.MovingSpeed, true].Current = 0f;

        turretController.Init(Settings);
        aimingBehaviour.Init(this);

        // A bot drives the master's tank type but not the player's own shells and consumables (the same objects).
        installedBattleConsumables = GivenConsumables
            ? unitBattle.InstalledConsumables.Clone()
            : new Consumables();
        installedBattleConsumables.Init(this);
        // The shell chosen in an earlier battle is not chosen any more: the first with ammunition is.
        installedBattleConsumables.GetListBySlotType<IConsumableBattle>(ConsumableSlotType.Ammunition).ForEach(shell => shell.SetActive(false));
        currentShell = null;
        IConsumableBattle firstShell = FindShellWithAmmo(null);
        if (firstShell != null)
        {
            SetCurrentShell(firstShell);
        }

        isMine = !BotDispatcher.IsBotId(tankData.playerId)
            && (photonView == null || photonView.isMine)
            && tankData.playerId == ProfileInfo.playerId;
        available = true;
        hasTargetPoint = false;

        hpSystem.AddSubscriber(this);
        SendToContainer();

        if (isMine)
        {
            StaticType.Input.AddSubscriber(this);
            inputSubscribed = true;
            AddSubscriber(StaticContainer.UI);
            AddSubscriber(StaticContainer.Statistics);
        }
    }

    /// <summary>The shell the gun fires next; null when the tank has no shells installed.</summary>
    public IConsumableBattle CurrentShell
    {
        get { return currentShell; }
    }

    /// <summary>Seconds between two shots, from the RPM parameter.</summary>
    public float ReloadTime
    {
        get
        {
            float rpm = Settings[Setting.RPM, false].Max;
            return rpm > 0f ? 60f / rpm : 0f;
        }
    }

    public float WeaponReloadingProgress
    {
        get { return weapon == null ? 0f : weapon.ReloadingProgress; }
    }

    public Transform Body
    {
        get { return body; }
    }

    public PhotonView PhotonView
    {
        get { return photonView; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public float MovingSpeed
    {
        get { return Settings[Setting.MovingSpeed, false].Max; }
    }

    public float ROF
    {
        get { return Settings[Setting.RPM, false].Max; }
    }

    public string KeyForBotSpeed
    {
        get { return "sp" + OwnerID; }
    }

    public string KeyForBotTurretSpeed
    {
        get { return "tsp" + OwnerID; }
    }

    public string KeyForBotRoF
    {
        get { return "rf" + OwnerID; }
    }

    public string KeyForBotHealth
    {
        get { return "hl" + OwnerID; }
    }

    public string KeyForBotAttack
    {
        get { return "at" + OwnerID; }
    }

    #endregion

    #region IUnitBehaviour

    public string Name
    {
        get { return data != null ? data.Nick : name; }
    }

    public bool IsDetected
    {
        get { return detected; }
        set { detected = value; }
    }

    public bool IsBot
    {
        get { return data != null && BotDispatcher.IsBotId(data.playerId); }
    }

    public bool IsMine
    {
        get { return isMine; }
    }

    public int HitMask
    {
        get { return hitMask; }
    }

    public int OwnerID
    {
        get { return data != null ? data.playerId : -1; }
    }

    public int Team
    {
        get { return data != null ? data.teamId : -1; }
    }

    public Bounds BodyMeshBounds
    {
        get
        {
            Collider collider = hull != null ? hull.GetComponent<Collider>() : null;
            return collider != null ? collider.bounds : new Bounds(transform.position, hullSize);
        }
    }

    public LayerMask CheckObstacleMask
    {
        get { return checkObstacleMask; }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    public Vector3 CorrectVelocity
    {
        get { return Velocity; }
    }

    public Vector3 Velocity
    {
        get { return transform.forward * speed; }
    }

    public GameObject GameObject
    {
        get { return gameObject; }
    }

    public Transform CameraPoint
    {
        get { return cameraPoint; }
    }

    public IUnitIndicator Indicator
    {
        get { return this; }
    }

    public IUnitBattle UnitBattle
    {
        get { return unitBattle; }
    }

    public IUnitWeapon Weapon
    {
        get { return weapon; }
    }

    public IAimingBehaviour AimingBehaviour
    {
        get { return aimingBehaviour; }
    }

    public ISight Aimer
    {
        get { return aimer; }
    }

    public TankData Data
    {
        get { return data; }
    }

    public List<Buff> ActiveBuffs
    {
        get { return activeBuffs; }
    }

    public List<Buff> ActiveDebuffs
    {
        get { return activeDebuffs; }
    }

    public List<Setting> BlockedBuffs
    {
        get { return blockedBuffs; }
    }

    public List<Setting> BlockedDebuffs
    {
        get { return blockedDebuffs; }
    }

    public Settings Settings
    {
        get
        {
            InitComponents();
            return settingsContainer.Settings;
        }
    }

    public int EnemyLayerMask
    {
        get { return enemyLayerMask; }
    }

    public ITurretController TurretController
    {
        get { return turretController; }
    }

    public AimPointInfo AimPoint
    {
        get { return aimingBehaviour != null ? aimingBehaviour.AimPoint : new AimPointInfo(); }
    }

    public bool IsAvailable
    {
        get { return available && data != null; }
    }

    public PlayerStat Statistics
    {
        get { return data != null ? BattleStatisticsManager.Get(data.playerId) : null; }
    }

    public IHPSystem HPSystem
    {
        get { return hpSystem; }
    }

    public Consumables InstalledBattleConsumables
    {
        get { return installedBattleConsumables; }
    }

    /// <summary>Finds the tank's parts, making those the prefab does not carry. With force, looks again.</summary>
    public void InitComponents(bool force = false)
    {
        if (!ReferenceEquals(hpSystem, null) && !force)
        {
            return;
        }

        body = Child(transform, "Body", Vector3.zero);
        hull = transform.Find("Hull");
        if (hull == null)
        {
            hull = Child(transform, "Hull", new Vector3(0f, hullSize.y * 0.5f, 0f));
            hull.localScale = hullSize;
            hull.gameObject.AddComponent<MeshCollider>();
        }
        Transform turret = Child(body, "Turret", new Vector3(0f, turretHeight, 0f));
        Transform cannon = Child(turret, "Cannon", Vector3.zero);
        if (turret.Find("ShotPoint") == null && cannon.Find("ShotPoint") == null)
        {
            Child(cannon, "ShotPoint", new Vector3(0f, 0f, cannonLength));
        }
        if (turret.Find("CannonEnd") == null && cannon.Find("CannonEnd") == null)
        {
            Child(turret, "CannonEnd", new Vector3(0f, 0f, cannonLength));
        }
        cameraPoint = Child(transform, "CameraPoint", cameraPointOffset);

        photonView = Part<PhotonView>();
        settingsContainer = Part<SettingsContainer>();
        hpSystem = Part<HitPointsSystem>();
        turretController = Part<TurretController>();
        turretController.Init();
        aimingBehaviour = Part<AimingBehaviour>();
        aimer = Part<Aimer>();
        critZoneController = Part<CritZoneController>();
        Part<PhysicEffects>().Rigidbody = Part<Rigidbody>();
        fxParts = new ISubscriber[]
        {
            Part<EffectsSettingsSimple>(),
            Part<SoundSettingsSimple>(),
            Part<SoundSettingsContinuous>()
        };
        Part<MaterialsContainer>();
        Part<NetworkSync>();

        if (weapon == null)
        {
            weapon = new VehicleWeapon(this);
        }
    }

    /// <summary>Damage this tank dealt: counted for its player; the player's own tank reports it to Statistics.</summary>
    public void GiveDamage(int victimId, float damage, int consumableId)
    {
        int value = Mathf.RoundToInt(damage);
        if (data == null || value <= 0)
        {
            return;
        }
        BattleStatisticsManager.Add(OwnerID, StatisticParameter.Damage, value);
        if (isMine)
        {
            Event(Message.StatisticUpdate, StatisticParameter.Damage, victimId, (float)value);
        }
    }

    /// <summary>The damage of a hit on the given collider, times its critical zone factor.</summary>
    public int CalcDamage(int damage, Collider collider)
    {
        if (critZoneController == null || collider == null)
        {
            return damage;
        }
        return Mathf.RoundToInt(damage * critZoneController.GetCoefficient(collider));
    }

    public void ChangeHitPoints(int attackerID, int delta, Vector3 hitPoint, GunShellInfo.ShellType shellType, bool crit = false)
    {
        if (!IsAvailable || delta == 0)
        {
            return;
        }
        lastHitPoint = hitPoint;
        hpSystem.ChangeHitPoints(delta, attackerID, crit);
        if (delta < 0)
        {
            if (isMine)
            {
                // The HP bars (the UI's Hit) show the healed value; nobody else hears a hit.
                StaticContainer.UI.Reaction(Message.Hit, this, delta, attackerID, hpSystem.Settings[Setting.HP], crit, 0.25f, hitPoint);
            }
            return; // a heal (an HP buff): nobody's damage
        }
        Dispatcher.Send(EventId.TankTakesDamage, new EventInfo_U(OwnerID, hpSystem.Armor, delta, attackerID, hitPoint, true),
            Dispatcher.EventTargetType.ToOthers, OwnerID);
    }

    /// <summary>Passes an effect or sound request to the tank's effect and sound parts.</summary>
    public void SendMessageToFX(Message message, params object[] parameters)
    {
        if (fxParts == null)
        {
            return;
        }
        for (int i = 0; i < fxParts.Length; i++)
        {
            if (fxParts[i] != null)
            {
                fxParts[i].Reaction(message, parameters);
            }
        }
    }

    public void SetMarkedStatus(bool marked, bool byMe = false)
    {
        this.marked = marked;
    }

    #endregion

    #region IUnitIndicator

    public int ViewID
    {
        get { return photonView != null ? photonView.viewID : 0; }
    }

    public string Nick
    {
        get { return data != null ? data.Nick : string.Empty; }
    }

    public float Percent
    {
        get { return hpSystem != null ? hpSystem.Settings[Setting.HP, false].Percent : 0f; }
    }

    public bool IsMarked
    {
        get { return marked; }
    }

    public bool IsAlly
    {
        get { return Team == StaticContainer.GameManager.Team; }
    }

    public UnitClass Class
    {
        get { return unitBattle != null ? unitBattle.UnitClass : default(UnitClass); }
    }

    public Vector3 IndicatorPointPosition
    {
        get { return transform.position + Vector3.up * indicatorHeight; }
    }

    public string ModelTank
    {
        get { return unitBattle != null ? unitBattle.Name : string.Empty; }
    }

    public int Level
    {
        get { return unitBattle != null ? unitBattle.Level : 0; }
    }

    public TypeMapIndicator CurrentTypeMapIndicator
    {
        get { return isMine ? TypeMapIndicator.MineUnit : TypeMapIndicator.AnyUnit; }
    }

    public bool IsHidden
    {
        get { return !gameObject.activeInHierarchy; }
    }

    #endregion

    #region IBuffController

    public int ID
    {
        get { return OwnerID; }
    }

    public Buff GetActiveBuff(Setting buffType, bool isNegative)
    {
        List<Buff> buffs = isNegative ? activeDebuffs : activeBuffs;
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].Type == buffType)
            {
                return buffs[i];
            }
        }
        return null;
    }

    public void AddActiveBuff(Buff buff)
    {
        List<Buff> buffs = buff.isNegative ? activeDebuffs : activeBuffs;
        if (!buffs.Contains(buff))
        {
            buffs.Add(buff);
        }
    }

    public void RemoveActiveBuff(Buff buff, bool isNegative)
    {
        (isNegative ? activeDebuffs : activeBuffs).Remove(buff);
    }

    #endregion

    #region ICollider

    public IUnitBehaviour Unit
    {
        get { return this; }
    }

    /// <summary>Registers the tank's colliders, so a hit on any of them is traced back to the tank.</summary>
    public void SendToContainer()
    {
        ICollidersContainer container = StaticType.CollidersContainer.Instance<ICollidersContainer>();
        if (container != null)
        {
            container.AddCollidable(GetComponentsInChildren<Collider>(), this);
        }
    }

    #endregion

    #region ISender & ISubscriber

    public string Description
    {
        get { return "[VehicleController] " + name; }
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
            case Message.Axis:
                if (isMine && available)
                {
                    OnAxis(parameters.Get<Axis>(0), parameters.Get<float>(0));
                }
                break;

            case Message.Button:
                if (isMine && available)
                {
                    OnButton(parameters.Get<ButtonKey>(0), parameters.Get<ButtonMode>(0));
                }
                break;

            case Message.CameraChangedPoint:
                targetPoint = parameters.Get<Vector3>(0);
                hasTargetPoint = true;
                break;

            case Message.HPChanged:
                if (ReferenceEquals(parameters.Get<IHPSystem>(0), hpSystem))
                {
                    OnHitPointsChanged(parameters.Get<int>(0), parameters.Get<int>(1), parameters.Get<Clamper>(0), parameters.Get<bool>(0));
                }
                break;

            case Message.Death:
                OnDeath(parameters.Get<int>(0));
                break;
        }
    }

    #endregion

    #region Control

    private void OnAxis(Axis axis, float value)
    {
        switch (axis)
        {
            case Axis.Horizontal:
                steering = Mathf.Clamp(value, -1f, 1f);
                break;

            case Axis.Vertical:
                throttle = Mathf.Clamp(value, -1f, 1f);
                if (cruiseControl && throttle < 0f)
                {
                    SetCruiseControl(false);
                }
                break;
        }
    }

    private void OnButton(ButtonKey key, ButtonMode mode)
    {
        switch (key)
        {
            case ButtonKey.Fire1:
                triggerHeld = mode != ButtonMode.Up;
                if (mode == ButtonMode.Down)
                {
                    Fire();
                }
                break;

            case ButtonKey.Slot_1:
            case ButtonKey.Slot_2:
                if (mode == ButtonMode.Down)
                {
                    SelectShell(key == ButtonKey.Slot_1 ? 0 : 1);
                }
                break;

            case ButtonKey.Slot_3:
            case ButtonKey.Slot_4:
            case ButtonKey.Slot_5:
                if (mode == ButtonMode.Down)
                {
                    UseConsumable(key - ButtonKey.Slot_3);
                }
                break;

            case ButtonKey.CruiseControl:
                if (mode == ButtonMode.Down)
                {
                    SetCruiseControl(!cruiseControl);
                }
                break;
        }
    }

    private void SetCruiseControl(bool value)
    {
        if (cruiseControl == value)
        {
            return;
        }
        cruiseControl = value;
        Event(Message.CruiseControleStateChanged, value);
    }

    /// <summary>Fires the gun if it is loaded and the tank can fight.</summary>
    public void Fire()
    {
        if (!IsAvailable || weapon == null)
        {
            return;
        }
        IGameController gameController = StaticContainer.GameController;
        if (gameController != null && gameController.BattleEnded)
        {
            return;
        }
        weapon.Use();
    }

    private void SelectShell(int number)
    {
        IConsumableBattle shell = SlotConsumable(ConsumableSlotType.Ammunition, number);
        if (shell != null)
        {
            SetCurrentShell(shell);
        }
    }

    private void UseConsumable(int number)
    {
        IConsumableBattle consumable = SlotConsumable(ConsumableSlotType.Consumables, number);
        if (consumable != null && HasAmmo(consumable))
        {
            consumable.Use();
        }
    }

    /// <summary>The consumable in the number-th slot of that type: the slot as MainData numbers it, else the n-th installed by slot.</summary>
    private IConsumableBattle SlotConsumable(ConsumableSlotType type, int number)
    {
        IMainData mainData = StaticContainer.MainData;
        if (mainData != null && mainData.GetSlotsCount(type) > number)
        {
            IConsumableBattle inSlot = installedBattleConsumables.GetBySlot(mainData.GetSlotIDByNumber(type, number)) as IConsumableBattle;
            if (inSlot != null)
            {
                return inSlot;
            }
        }
        List<IConsumableBattle> list = installedBattleConsumables.GetListBySlotType<IConsumableBattle>(type);
        list.Sort((a, b) => a.SlotID.CompareTo(b.SlotID));
        return number >= 0 && number < list.Count ? list[number] : null;
    }

    /// <summary>
    /// The shell for the next shot: the chosen one while it has ammunition, else the first installed
    /// one that has. False when none has ammunition left, or none is installed (the unit has no ammo);
    /// only a tank given no consumables (a bot, or one with no unit) fires its gun's own shell (null).
    /// </summary>
    public bool TakeShell(out IConsumableBattle shell)
    {
        shell = currentShell != null && HasAmmo(currentShell) ? currentShell : FindShellWithAmmo(currentShell);
        if (shell != null)
        {
            SetCurrentShell(shell);
            return true;
        }
        return installedBattleConsumables.GetListBySlotType<IConsumableBattle>(ConsumableSlotType.Ammunition).Count == 0
            && !GivenConsumables;
    }

    /// <summary>Whether the tank takes its unit's consumables: a player's tank with a unit does, a bot doesn't.</summary>
    private bool GivenConsumables
    {
        get { return unitBattle != null && unitBattle.InstalledConsumables != null && !BotDispatcher.IsBotId(OwnerID); }
    }

    /// <summary>The damage of one shot: the gun's Damage, raised by the shell's Damage share.</summary>
    public int ShotDamage(IConsumableBattle shell)
    {
        Clamper damage = Settings[Setting.Damage, false];
        if (shell != null && shell.Settings != null && shell.Settings.Contains(Setting.Damage))
        {
            damage = damage + damage * shell.Settings[Setting.Damage];
        }
        return Mathf.Max(0, Mathf.RoundToInt(damage.Max));
    }

    /// <summary>Shells (or consumables) left: the amount bought (a template's amount of -1 counts none).</summary>
    private static bool HasAmmo(IConsumableBattle shell)
    {
        return shell.Amount == null || shell.Amount.Current >= 1f;
    }

    /// <summary>The chosen shell is the active one of the ammunition (its slot's frame shows it once the panel refreshes).</summary>
    private void SetCurrentShell(IConsumableBattle shell)
    {
        if (currentShell != null)
        {
            currentShell.SetActive(false);
        }
        currentShell = shell;
        shell.SetActive(true);
    }

    private IConsumableBattle FindShellWithAmmo(IConsumableBattle skip)
    {
        List<IConsumableBattle> shells = installedBattleConsumables.GetListBySlotType<IConsumableBattle>(ConsumableSlotType.Ammunition);
        shells.Sort((a, b) => a.SlotID.CompareTo(b.SlotID));
        for (int i = 0; i < shells.Count; i++)
        {
            if (shells[i] != skip && HasAmmo(shells[i]))
            {
                return shells[i];
            }
        }
        return null;
    }

    #endregion

    #region Hits and death

    private void OnHitPointsChanged(int damage, int attackerId, Clamper hp, bool crit)
    {
        Event(Message.Hit, this, damage, attackerId, hp, crit, 0.25f, lastHitPoint);
        SendMessageToFX(Message.EffectRequest, EffectTarget.Hit, true);
        if (available && hp != null && hp.Current <= 0f && (photonView == null || photonView.isMine))
        {
            hpSystem.Death(attackerId);
        }
    }

    private void OnDeath(int attackerId)
    {
        if (!available)
        {
            return;
        }
        available = false;
        throttle = 0f;
        steering = 0f;
        speed = 0f;
        triggerHeld = false;
        SetCruiseControl(false);
        Settings[Setting.MovingSpeed, false].Current = 0f;
        StopCapturing();
        SendMessageToFX(Message.EffectRequest, EffectTarget.Explosion, true);

        if (isMine)
        {
            Event(Message.StatisticUpdate, StatisticParameter.Deaths, attackerId, 1f);
        }
        if (photonView == null || photonView.isMine)
        {
            Dispatcher.Send(EventId.TankKilled, new EventInfo_II(OwnerID, attackerId));
        }
    }

    #endregion

    #region Movement, aiming, capture

    private void Drive(float deltaTime)
    {
        float input = cruiseControl ? 1f : throttle;
        float maxSpeed = Mathf.Max(0f, Settings[Setting.MovingSpeed, false].Max) * KilometresPerHour;
        float targetSpeed = input * maxSpeed * (input < 0f ? reverseSpeedFactor : 1f);
        float acceleration = accelerationTime > 0f ? maxSpeed / accelerationTime : float.MaxValue;
        speed = Mathf.MoveTowards(speed, targetSpeed, acceleration * deltaTime);

        float turn = steering * Settings[Setting.TurnSpeed, false].Max * deltaTime;
        if (!Mathf.Approximately(turn, 0f))
        {
            transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y + turn, 0f);
        }
        if (!Mathf.Approximately(speed, 0f))
        {
            transform.position = transform.position + transform.forward * (speed * deltaTime);
        }
        Settings[Setting.MovingSpeed, false].Current = Mathf.Abs(speed) / KilometresPerHour;

        int newMoveState = input > 0.01f ? 1 : input < -0.01f ? -1 : 0;
        if (newMoveState != moveState)
        {
            moveState = newMoveState;
            Event(Message.MoveStateChange, moveState, moveState < 0);
        }
        int newSteerState = steering > 0.01f ? 1 : steering < -0.01f ? -1 : 0;
        if (newSteerState != steerState)
        {
            steerState = newSteerState;
            Event(Message.SteerStateChange, Mathf.Abs(steering), steerState);
        }
    }

    private void Aim(float deltaTime)
    {
        AimPointInfo aimPoint = AimPoint;
        Vector3 point;
        if (!isMine && aimPoint.Target != null)
        {
            point = aimPoint.Target.Transform.TransformPoint(aimPoint.LocalPoint);
        }
        else if (hasTargetPoint)
        {
            point = targetPoint;
        }
        else
        {
            return;
        }
        turretController.SetTargetPoint(point);
        turretController.TurretRotation(deltaTime);
        turretController.CannonRotation(deltaTime);
    }

    private void BotFire()
    {
        AimPointInfo aimPoint = AimPoint;
        Transform shotPoint = turretController.ShotPoint;
        if (aimPoint.Target == null || shotPoint == null || weapon.ReloadingProgress < 1f)
        {
            return;
        }
        Vector3 direction = aimPoint.Target.Transform.TransformPoint(aimPoint.LocalPoint) - shotPoint.position;
        if (Vector3.Angle(shotPoint.forward, direction) <= BotFireAngle)
        {
            Fire();
        }
    }

    private void UpdateCapture()
    {
        IBaseDispatcher dispatcher = StaticContainer.BaseDispatcher;
        if (dispatcher == null)
        {
            return;
        }
        bool inside = InsideEnemyBase(dispatcher);
        if (inside && !capturing)
        {
            capturing = true;
            dispatcher.AddCapturer(this);
        }
        else if (!inside && capturing)
        {
            StopCapturing();
        }
    }

    private bool InsideEnemyBase(IBaseDispatcher dispatcher)
    {
        if (teamBases == null)
        {
            teamBases = FindObjectsOfType<TeamBase>();
        }
        TeamBaseDispatcher teamBaseDispatcher = dispatcher as TeamBaseDispatcher;
        float radius = teamBaseDispatcher != null ? teamBaseDispatcher.BaseRadius : DefaultBaseRadius;
        for (int i = 0; i < teamBases.Length; i++)
        {
            if (teamBases[i] != null && teamBases[i].Team != Team && Vector3.Distance(teamBases[i].transform.position, transform.position) < radius)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Leaves the base dispatcher's capturers, with the base checker it gave this tank.</summary>
    private void StopCapturing()
    {
        if (!capturing)
        {
            return;
        }
        capturing = false;
        IBaseDispatcher dispatcher = StaticContainer.BaseDispatcher;
        if (dispatcher != null)
        {
            dispatcher.RemoveCapturer(this);
        }
        Subscribers.RemoveAll(subscriber => subscriber is BaseChecker && ((BaseChecker)subscriber).Unit == (IUnitBehaviour)this);
    }

    #endregion

    #region Unity

    private void Awake()
    {
        InitComponents();
    }

    private void Update()
    {
        if (data == null)
        {
            return;
        }
        weapon.UpdateTimer();
        if (!available)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        if (isMine)
        {
            Drive(deltaTime);
        }
        Aim(deltaTime);
        if (triggerHeld)
        {
            Fire();
        }
        else if (IsBot && (photonView == null || photonView.isMine))
        {
            BotFire();
        }
        UpdateCapture();

        if (StaticContainer.Options != null && StaticContainer.Input != null && StaticContainer.BattleController.Units != null)
        {
            aimingBehaviour.Aiming();
        }
        bool aimed = AimPoint.Target != null;
        if (isMine && aimed != aimedAtEnemy)
        {
            aimedAtEnemy = aimed;
            Event(Message.UnitAimed, aimed); // the sight marker: full while an enemy is in the sight
        }
    }

    private void OnDestroy()
    {
        StopCapturing();
        if (inputSubscribed)
        {
            StaticType.Input.RemoveSubscriber(this);
            inputSubscribed = false;
        }
        if (hpSystem != null)
        {
            hpSystem.RemoveSubscriber(this);
        }
        ICollidersContainer container = StaticType.CollidersContainer.Instance<ICollidersContainer>();
        if (container != null)
        {
            container.RemoveCollidable(GetComponentsInChildren<Collider>());
        }
    }

    #endregion

    #region Helpers

    private T Part<T>() where T : Component
    {
        T part = GetComponent<T>();
        if (part == null)
        {
            part = gameObject.AddComponent<T>();
        }
        return part;
    }

    private static Transform Child(Transform parent, string childName, Vector3 localPosition)
    {
        Transform child = parent.Find(childName);
        if (child == null)
        {
            child = new GameObject(childName).transform;
            child.SetParent(parent, false);
            child.localPosition = localPosition;
        }
        return child;
    }

    #endregion
}
