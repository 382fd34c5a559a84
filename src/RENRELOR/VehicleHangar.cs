/*
 * Holds one vehicle as a ScriptableObject asset and tracks its hangar state: status, prices,
 * experience, modules, crew, effective settings and installed consumables. Init reads the saved
 * status, hands the unit to the data container, and prepares base settings. For a bought or
 * examined vehicle it also sets up modules, computes settings, restores consumables from a
 * per-vehicle JSON file and loads auto-buy flags. Effective settings are always rebuilt in the
 * same order: reset from base, apply modules, take a snapshot without consumables, then add
 * consumable deltas. Store work makes a round trip: requests go out through Event(StoreAction) to
 * subscribers, and results come back through Reaction(StoreCallBack), which updates slots, owned
 * items and lifetime timers.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

namespace RENRELOR
{
    /// <summary>
    /// CreateAssetMenu adds this type to the editor's asset creation menu, so each vehicle is
    /// authored as its own asset file.
    /// </summary>
    [Serializable, CreateAssetMenu(menuName = "RENRELOR/VehicleHangar")]
    public class VehicleHangar : ScriptableObject, IUIUnit, IUnitHangar, IUnitBattle, IModelEntity, IUIItemBottom, ISender, ISubscriber, IUIItem, IUnit
    {
        /// <summary>
        /// Returned by Name and used as the prefix of the PlayerPrefs keys for status and
        /// experience, so renaming it leaves saved values under the old key. This field hides the
        /// asset's own object name, which Description reaches through base.name.
        /// </summary>
        [SerializeField]
        string name = "new_vehicle";
        [SerializeField]
        string description = "new_description";
        /// <summary>
        /// File name appended to a Resources folder path by Sprite when no sprite is assigned in
        /// the inspector.
        /// </summary>
        [SerializeField]
        string icon = "no_icon";
        /// <summary>
        /// Returned by both Prefab and ModelPath.
        /// </summary>
        [SerializeField]
        string prefab = "prefab_path";

        /// <summary>
        /// Identifies the vehicle in server requests, data container lookups, the consumable JSON
        /// file name and the auto-buy PlayerPrefs keys.
        /// </summary>
        [SerializeField]
        int id = -1;

        /// <summary>
        /// Cached by the Sprite getter after the first successful Resources load.
        /// </summary>
        [SerializeField]
        Sprite sprite;
        [Header("Позиция в дереве по вертикали")]
        [SerializeField]
        float treePos;

        [Header("Цены покупки/исследования")]
        [SerializeField]
        Currency price = new Currency();
        [Header("Цена продажи")]
        [SerializeField]
        CurrencyValue sellPrice = new CurrencyValue();
        [Header("Страна")]
        [SerializeField]
        TankOwner bloc;
        [Header("Уровен танка")]
        [SerializeField]
        int level = 1;

        [Header("Класс танка")]
        [SerializeField]
        UnitClass vehicleClass;

        [Header("Статус")]
        [SerializeField]
        Status defaultStatus;
        /// <summary>
        /// None means the status has not been read yet. The Status getter then loads it from
        /// PlayerPrefs on first access.
        /// </summary>
        Status currentStatus = Status.None;

        [Header("Коэффициенты наград")]
        [SerializeField]
        AwardParameter[] awardParameters;

        [SerializeField]
        ObscuredInt vehicleGroup = 0;

        [Header("Премиум танк")]
        [SerializeField]
        ObscuredBool isPremium = false;

        [Header("ID открываемых техник")]
        [SerializeField]
        List<int> unlockVehiclesIDs = new List<int>();

        [Header("НАСТРОЙКИ ЭКИПАЖА")]
        [Space]
        [SerializeField]
        Crew crew;
        [SerializeField]
        int expectedModuleTime;

        /// <summary>
        /// Effective settings. ApplyBaseSettings replaces this with a clone of baseSettings, and
        /// CalculateSettings then layers module and consumable effects on top.
        /// </summary>
        [SerializeField]
        Settings settings = new Settings();
        [Space]
        [SerializeField]
        Settings baseSettings = new Settings();
        [SerializeField]
        Settings maximalSettings = new Settings();
        /// <summary>
        /// Snapshot taken in CalculateSettings after modules are applied and before consumable
        /// deltas are added.
        /// </summary>
        Settings unconsumabledSettings = new Settings();

        [Space]
        [SerializeField]
        bool isDestroyed;
        [SerializeField]
        bool isHidden;
        /// <summary>
        /// Not serialized, so it lives only for the session.
        /// </summary>
        bool isUnderdone;

        /// <summary>
        /// Two-level save entries for unit ID plus key. CreateSaver builds each one on first use
        /// and keeps it for later calls.
        /// </summary>
        SaveParameter statusSaver;
        SaveParameter crewSaver;
        SaveParameter expaSaver;
        /// <summary>
        /// Handle of the single lifetime countdown coroutine. It is only checked against null, so
        /// that a second timer is never started.
        /// </summary>
        Coroutine lifeTimeRoutine;

        //Экспа
        ObscuredInt expa = 0;
        [SerializeField]
        ObscuredFloat expaFactor = 1f;

        [Space]
        [Header("Модули")]
        [SerializeField]
        VehicleModules modules = new VehicleModules();
        VehicleUpgrades upgrades;
        [Space]
        [Header("Максимальные количества расходок")]
        [SerializeField]
        ConsumableLimits consumableLimits = new ConsumableLimits();

        [Header("TEST")]
        public bool saveCrew = true;

        /// <summary>
        /// Built on first read of AwardsDictionary from AwardParameters.
        /// </summary>
        Dictionary<StatisticParameter, AwardParameter> awardsDictionary;

        public AwardParameter[] AwardParameters
        {
            get
            {
                return awardParameters;
            }

            set
            {
                awardParameters = value;
            }
        }

        public Dictionary<StatisticParameter, AwardParameter> AwardsDictionary
        {
            get
            {
                // When AwardParameters is null or empty, nothing is built and the getter returns
                // null, so callers must handle null. The build is tried again on each read.
                if (awardsDictionary == null)
                {
                    if ((AwardParameters != null) && (AwardParameters.Length > 0))
                    {
                        awardsDictionary = new Dictionary<StatisticParameter, AwardParameter>();
                        for (int i = 0; i < AwardParameters.Length; i++)
                        {
                            // Indexer assignment lets a later entry with the same ParameterType
                            // overwrite an earlier one instead of throwing. Replacing
                            // AwardParameters after the first build does not rebuild the
                            // dictionary.
                            awardsDictionary[AwardParameters[i].ParameterType] = AwardParameters[i];
                        }
                    }
                }
                return awardsDictionary;
            }
        }

        /// <summary>
        /// Remaining lifetime in seconds for each timed item, decremented once per second by
        /// ConsumablesLifeTimeRoutine. Entries are matched by consumable ID, not by object
        /// reference.
        /// </summary>
        Dictionary<IConsumableHangar, Clamper> consumablesLifeTimes;

        /// <summary>
        /// Per-slot auto-refill flags. Only Ammunition, Consumables and Provisions exist as keys,
        /// and all three default to true.
        /// </summary>
        Dictionary<ConsumableSlotType, bool> consumablesAutoBuySettings;

        /// <summary>
        /// Maps slot IDs to the consumables currently fitted on the vehicle.
        /// </summary>
        Consumables installedConsumables = new Consumables();
        /// <summary>
        /// IDs of owned timed items (camouflages and decals), kept alongside boughtConsumables.
        /// HasConsumable reads only this list.
        /// </summary>
        List<int> boughtConsumablesIDs = new List<int>();
        /// <summary>
        /// Owned timed item objects. GetBoughtConsumable searches this list by ID.
        /// </summary>
        List<IConsumable> boughtConsumables = new List<IConsumable>();

        public Dictionary<IConsumableHangar, Clamper> ConsumablesLifeTimes
        {
            get
            {
                if (consumablesLifeTimes == null)
                {
                    consumablesLifeTimes = new Dictionary<IConsumableHangar, Clamper>();
                }

                return consumablesLifeTimes;
            }
        }

        Dictionary<ConsumableSlotType, bool> ConsumablesAutoBuySettings
        {
            get
            {
                if (consumablesAutoBuySettings == null)
                {
                    consumablesAutoBuySettings = new Dictionary<ConsumableSlotType, bool>
                    {
                        { ConsumableSlotType.Ammunition, true },
                        { ConsumableSlotType.Consumables, true },
                        { ConsumableSlotType.Provisions, true }
                    };
                }

                return consumablesAutoBuySettings;
            }
        }

        public Currency Price
        {
            get
            {
                return price;
            }
        }

        public float SalePercent
        {
            get;
            set;
        }

        public bool HasAmmo
        {
            get
            {
                // An empty list or one where no ammunition has an amount above zero gives false.
                // For example, two shell types with amounts 0 and 5 give true.
                List<IConsumable> consumables = InstalledConsumables.GetList();

                if (consumables.Count == 0)
                    return false;

                for (int i = 0; i < consumables.Count; i++)
                {
                    if ((consumables[i].SlotType == ConsumableSlotType.Ammunition) && ((float)consumables[i].Amount > 0))
                        return true;
                }
                return false;
            }
        }

        public bool IsHidden
        {
            get
            {
                return isHidden;
            }

            set
            {
                isHidden = value;
            }
        }

        public int Expa
        {
            get
            {
                return expa;
            }
        }

        public float ExpaFactor
        {
            get
            {
                return expaFactor;
            }

            set
            {
                expaFactor = value;
            }
        }

        public float Discount
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the type of the first module, in list order, whose upgrade is in progress, or
        /// ModuleType.None when no upgrade is running.
        /// </summary>
        public ModuleType WaitingModuleType
        {
            get
            {
                for (int i = 0; i < Modules.Modules.Count; i++)
                {
                    if (Modules.Modules[i].InProgress)
                        return Modules.Modules[i].Type;
                }
                return ModuleType.None;
            }
        }

        public HangarVehicle HangarVehicle
        {
            get;
            private set;
        }

        public bool IsDestroyed
        {
            get
            {
                return isDestroyed;
            }

            set
            {
                isDestroyed = value;
            }
        }

        public bool IsActive { get; set; }

        public UnitClass UnitClass
        {
            get
            {
                return vehicleClass;
            }
        }

        public CurrencyValue CurrentPrice
        {
            get
            {
                CurrencyValue val = null;

                // Locked and Unlocked vehicles show the experience price for research. Examined
                // and Bought vehicles show the purchase price.
                switch (Status)
                {
                    case Status.Locked:
                    case Status.Unlocked:
                        {
                            val = price[CurrencyType.Exp];
                        }
                        break;
                    case Status.Examined:
                    case Status.Bought:
                        {
                            // Gold is shown only when the gold price is positive. With Gold 0 the
                            // silver value is returned, and with Gold 50 the gold value.
                            val = price[price.Gold <= 0 ? CurrencyType.Silver : CurrencyType.Gold];
                        }
                        break;
                    default:
                        {
                            // Any other status yields a new fixed gold value built here, not one
                            // taken from price.
                            val = new CurrencyValue(CurrencyType.Gold, 666);
                        }
                        break;
                }
                return val;
            }
        }
        public CurrencyValue SalePrice { get; set; }

        public CurrencyValue SellPrice
        {
            get
            {
                return sellPrice;
            }
            set
            {
                sellPrice = value;
            }
        }

        public bool IsPremium
        {
            get
            {
                return isPremium;
            }
            set
            {
                isPremium = value;
            }
        }

        public Consumables InstalledConsumables
        {
            get
            {
                if (installedConsumables == null)
                {
                    installedConsumables = new Consumables();
                }
                return installedConsumables;
            }
        }

        public VehicleModules Modules
        {
            get
            {
                return modules;
            }
        }

        public bool FullModulesUpgrade
        {
            get
            {
                foreach (var module in Modules.GetUIArray())
                {
                    if (!module.IsMaxUpgrade)
                        return false;
                }
                return true;
            }
        }

        public VehicleUpgrades Upgrades
        {
            get
            {
                // Each read fetches the upgrades for this ID from the data container again and
                // overwrites the cached field.
                upgrades = StaticContainer.Get<IDataContainer>(StaticType.DataContainer).GetModulesByUnitID(id);
                return upgrades;
            }
        }

        /// <summary>
        /// Sums unit price times current amount over installed consumables, skipping camouflages
        /// and decals. Only Silver and Gold prices add to the total, and amounts are truncated to
        /// int. For example, three shells at 10 silver each plus one kit at 5 gold give 30 silver
        /// and 5 gold.
        /// </summary>
        public Currency ConsumeblesCost
        {
            get
            {
                Currency retVal = new Currency();
                IConsumable[] consumables = installedConsumables.GetArray();
                IConsumable consumable;
                // This local hides the price field inside the getter.
                CurrencyValue price = null;
                for (int i = 0; i < consumables.Length; i++)
                {
                    consumable = consumables[i];
                    if (consumable.SlotType == ConsumableSlotType.Camouflages || consumable.SlotType == ConsumableSlotType.Decals)
                        continue;

                    // The price is looked up for this vehicle's ID, since a consumable's price can
                    // depend on the unit.
                    price = consumable.GetPrice(ID, true);
                    switch (price.Type)
                    {
                        case CurrencyType.Silver:
                            {
                                retVal[CurrencyType.Silver].ChangeAmount(price.Amount * (int)consumable.Amount.Current);
                            }
                            break;
                        case CurrencyType.Gold:
                            {
                                retVal[CurrencyType.Gold].ChangeAmount(price.Amount * (int)consumable.Amount.Current);
                            }
                            break;
                    }
                }
                return retVal;
            }
        }

        public float Damage
        {
            get
            {
                return (float)Settings[Setting.Damage];
            }
        }

        public Clamper HP
        {
            get
            {
                return Settings[Setting.HP];
            }
        }

        public float RocketDamage { get; private set; }

        public float RoF
        {
            get
            {
                return Settings[Setting.RPM].Current;
            }
        }

        public float IRCMRoF { get; private set; }

        public IUIConsumable[] Consumables
        {
            get
            {
                // Converts the installed array to the UI interface on every read, producing a new
                // array each time.
                return InstalledConsumables.GetArray().Cast<IUIConsumable>().ToArray();
            }
        }

        public IUIModule[] UIModules
        {
            get
            {
                return modules.GetUIArray();
            }
        }

        public List<int> UnlockUnits
        {
            get
            {
                return unlockVehiclesIDs;
            }
        }

        public Settings Settings
        {
            get
            {
                return settings;
            }
        }

        public Settings BaseSettings
        {
            get
            {
                return baseSettings;
            }
        }

        public Settings UnconsumabledSettings
        {
            get
            {
                return unconsumabledSettings;
            }
        }

        public Clamper HPProgress
        {
            get
            {
                return Clamper.Zero;
            }
        }

        public Clamper SilverDamageProgress
        {
            get
            {
                return Clamper.Zero;
            }
        }

        public Clamper GoldDamageProgress
        {
            get
            {
                return Clamper.Zero;
            }
        }

        public Clamper SpeedProgress
        {
            get
            {
                return Clamper.Zero;
            }
        }

        public Clamper TurretSpeedProgress
        {
            get
            {
                return Clamper.Zero;
            }
        }

        public Clamper RofProgress
        {
            get
            {
                return Clamper.Zero;
            }
        }

        public int ExpectedModuleTime
        {
            get
            {
                return expectedModuleTime;
            }
            set
            {
                expectedModuleTime = value;
            }
        }

        public bool IsUnderdone
        {
            get
            {
                return isUnderdone;
            }
            set
            {
                isUnderdone = value;
            }
        }

        public ICrew CrewInfo
        {
            get
            {
                return crew;
            }
        }

        public VehicleHangar()
        {
        }

        /// <summary>
        /// Writes go straight into the shared price object, so they change CurrentPrice as well.
        /// </summary>
        public int SilverPrice
        {
            get
            {
                return price.Silver;
            }
            set
            {
                price.Silver = value;
            }
        }
        public int GoldPrice
        {
            get
            {
                return price.Gold;
            }
            set
            {
                price.Gold = value;
            }
        }
        public int ExpaPrice
        {
            get
            {
                return price.Expa;
            }
            set
            {
                price.Expa = value;
            }
        }

        public string Picture { get; private set; }

        public Sprite Sprite
        {
            get
            {
                if (sprite == null)
                {
                    // When Resources.Load finds no sprite, the field stays null and the load is
                    // tried again on the next read.
                    sprite = Resources.Load<Sprite>("UI/Sprites/Tanks/Q2/" + icon);
                }
                return sprite;
            }
        }

        public TankOwner Bloc
        {
            get
            {
                return bloc;
            }
            set
            {
                bloc = value;
            }
        }

        public string Prefab
        {
            get
            {
                return prefab;
            }
        }

        public ObscuredInt VehicleGroup
        {
            get
            {
                return vehicleGroup;
            }

            set
            {
                vehicleGroup = value;
            }
        }

        /// <summary>
        /// Builds one UI entry per setting listed in MainData.DisplayingParameters. Damage is
        /// expanded into one entry per shell by GetDamageForUI. Every other setting becomes a bar
        /// from 0 to its current or base maximum, scaled by the value from maximalSettings.
        /// </summary>
        public List<IUIParameter> UIParameters(bool baseParameters, bool appliedDeltas = false)
        {
            List<IUIParameter> _parameters = new List<IUIParameter>();

            Setting paramName;
            Clamper currentParam;

            for (int i = 0; i < Settings.Count; i++)
            {
                paramName = Settings.GetName(i);
                if (StaticContainer.MainData.DisplayingParameters.Contains(paramName))
                {
                    if(paramName == Setting.Damage)
                    {
                        _parameters.AddRange(GetDamageForUI(baseParameters, appliedDeltas));
                    }
                    else
                    {
                        // Without appliedDeltas the delta is zero. With it, the delta is effective
                        // minus base, computed by Clamper subtraction, so module and consumable
                        // gains can be shown beside the base value.
                        Clamper delta = !appliedDeltas ? Clamper.Zero : Settings[paramName] - BaseSettings[paramName];
                        currentParam = new Clamper(0, !baseParameters ? Settings[paramName].Max : BaseSettings[paramName].Max, GetMaxParameter(paramName));
                        _parameters.Add(new UIParameter(currentParam, delta.Max, 1 - delta.Percent, 0, paramName));
                    }
                }

            }

            return _parameters;
        }

        public int ID
        {
            get
            {
                return id;
            }
        }

        public VehicleInfo Info
        {
            get;
            private set;
        }

        public BodykitController BodykitController
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads and writes the asset's object name through base.name, not the name field that Name
        /// returns.
        /// </summary>
        public string Description
        {
            get
            {
                return "[VehicleHangar] " + base.name;
            }

            set
            {
                base.name = value;
            }
        }

        public string ModelPath
        {
            get
            {
                return prefab;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public Status Status
        {
            get
            {
                // The first read loads the saved value from key Name + "_Status", falling back to
                // defaultStatus. Later reads return the cached value.
                if (currentStatus == Status.None)
                {
                    currentStatus = (Status)PlayerPrefs.GetInt(Name + "_Status", (int)defaultStatus);
                }
                return currentStatus;
            }
            
            // Only changes the in-memory value. ChangeStatus is the path that also persists it.
            set
            {
                currentStatus = value;
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
        }

        public float TreePos
        {
            get
            {
                return treePos;
            }
        }

        List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if(subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// A subscriber already in the list is ignored, so Event calls each subscriber at most once
        /// per dispatch.
        /// </summary>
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

        public void Event(Message message, params object[] _parameters)
        {
            // The loop re-checks Count each pass over the live list, so a subscriber added while a
            // reaction runs is also called in the same dispatch.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        /// <summary>
        /// Stores the flag and then rewrites all three auto-buy keys in PlayerPrefs.
        /// </summary>
        public void SetAutoBuyResponse(ConsumableSlotType slotType, bool val)
        {
            ConsumablesAutoBuySettings[slotType] = val;
            ConsumablesAutoBuySave();
        }

        public void SetAutoBuy(ConsumableSlotType slotType, bool val)
        {
            // Slot types outside the three auto-buy keys are ignored, and no request is sent for
            // them.
            if (!ConsumablesAutoBuySettings.ContainsKey(slotType))
            {
                return;
            }

            // The request carries unitId as a string and json as an array with one object holding
            // the slot type as an int and the autoRefill flag.
            Dictionary<string, string> requestParams = new Dictionary<string, string>();
            Dictionary<string, object> slotSetting = new Dictionary<string, object>();
            slotSetting["slotType"] = (int)slotType;
            slotSetting["autoRefill"] = val;
            List<Dictionary<string, object>> slotSettings = new List<Dictionary<string, object>>();
            slotSettings.Add(slotSetting);

            requestParams["unitId"] = ID.ToString();
            requestParams["json"] = ExtensionMethods.Serialize(slotSettings);

            // The local flag is stored and saved before the request goes out, so it does not wait
            // for a server answer.
            SetAutoBuyResponse(slotType, val);
            Event(Message.DataRequest, DataType.Server, DataKey.AutoRefill, requestParams);
            // The same request is also sent directly to the data handler instance, apart from the
            // subscribers reached by Event.
            ExtensionMethods.Instance(StaticType.DataHandler).Reaction(Message.DataRequest, DataType.Server, DataKey.AutoRefill, requestParams);
        }

        public int GetConsumableLimit(int slotID)
        {
            return consumableLimits.GetLimit(slotID);
        }

        public void SetConsumableLimit(int slotID, int amount)
        {
            consumableLimits.SetLimit(slotID, amount);
        }

        /// <summary>
        /// Returns false with value false for a slot type that has no auto-buy entry. Otherwise it
        /// returns true and the stored flag.
        /// </summary>
        public bool GetAutoBuy(ConsumableSlotType slotType, out bool value)
        {
            if (!ConsumablesAutoBuySettings.ContainsKey(slotType))
            {
                value = false;
                return false;
            }
            value = ConsumablesAutoBuySettings[slotType];
            return true;
        }

        void ConsumablesAutoBuySave()
        {
            foreach (var item in ConsumablesAutoBuySettings)
            {
                // An enum key converts to its name, so unit 12 with Ammunition saves under
                // "AutoBuy_Unit_12_Ammunition" as 1 or 0.
                PlayerPrefs.SetInt("AutoBuy_Unit_" + ID + "_" + item.Key, item.Value ? 1 : 0);
            }
        }

        public void ConsumablesAutoBuyLoad()
        {
            // A missing key reads as 1, so auto-buy is on until it has been explicitly turned off.
            ConsumablesAutoBuySettings[ConsumableSlotType.Ammunition] = PlayerPrefs.GetInt("AutoBuy_Unit_" + ID + "_" + ConsumableSlotType.Ammunition, 1) == 1;
            ConsumablesAutoBuySettings[ConsumableSlotType.Provisions] = PlayerPrefs.GetInt("AutoBuy_Unit_" + ID + "_" + ConsumableSlotType.Provisions, 1) == 1;
            ConsumablesAutoBuySettings[ConsumableSlotType.Consumables] = PlayerPrefs.GetInt("AutoBuy_Unit_" + ID + "_" + ConsumableSlotType.Consumables, 1) == 1;
        }

        public void Reaction(Message message, params object[] parameters)
        {
            // This local hides the ID property inside Reaction, which is why the module store
            // action below passes this.id.
            int ID = 0;
            int subID = 0;
            StoreActionType actionType;
            VehicleModule module;

            switch (message)
            {
                case Message.StoreCallBack:
                    {
                        actionType = parameters.Get<StoreActionType>(0);
                        // Only Consumable and Module store callbacks are handled here. Other item
                        // types fall through without effect.
                        switch (parameters.Get<StoreItemType>(0))
                        {
                            case StoreItemType.Consumable:
                                {
                                    List<UniversalParams> consumablesParams = parameters.Get<List<UniversalParams>>(0);
                                    if (consumablesParams != null)
                                    {
                                        ConsumableStoreCallback(consumablesParams, actionType);
                                    }
                                }
                                break;

                            case StoreItemType.Module:
                                {
                                    module = Modules[parameters.Get<ModuleType>(0)];
                                    switch (actionType)
                                    {
                                        case StoreActionType.SuccessBuy:
                                            // A successful purchase starts the upgrade timer with
                                            // the next level's upgrade time.
                                            module.SetRemainTime(module.NextLevel.UpgradeTime.Current, this);
                                            break;
                                        case StoreActionType.SuccessBoost:
                                            module.Boost();
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case Message.BuyModule:
                    {
                        module = Modules[parameters.Get<ModuleType>(0)];
                        // Only Unlocked modules can be bought and only InProgress ones boosted.
                        // Any other status is logged and the request is dropped.
                        if (module.Status != Status.Unlocked && module.Status != Status.InProgress)
                        {
                            Debug.LogError("Module status is " + module.Status.ToString() + "!!!");
                            return;
                        }
                        List<UniversalParams> moduleParams = new List<UniversalParams>();
                        moduleParams.Add(new UniversalParams(module.Type));
                        // The store request goes to subscribers, and the result comes back later
                        // as a StoreCallBack.
                        Event(Message.StoreAction, module.Status == Status.Unlocked ? StoreActionType.Buy : StoreActionType.Boost, StoreItemType.Module, this.id, moduleParams);
                    }
                    break;
                case Message.BuyConsumable:
                    {
                        ID = parameters.Get<int>(0);
                        int slotID = parameters.Get<int>(1);
                        // The status decides the count placed in the third field, which
                        // BuySellConsumables treats as a count: 0 means install-only.
                        Status consumableStatus = GetConsumableStatus(ID);
                        ConsumableSlotType slotType = parameters.Get<ConsumableSlotType>(0);
                        switch (slotType)
                        {
                            case ConsumableSlotType.Decals:
                            case ConsumableSlotType.Camouflages:
                                // An installed camouflage or decal needs no action, so the request
                                // stops here.
                                if (consumableStatus == Status.Installed)
                                    return;
                                
                                // An owned but uninstalled camouflage or decal is installed for
                                // free with count 0. An unowned one is bought once with count 1.
                                subID = consumableStatus == Status.Bought ? 0 : 1;
                                break;

                            case ConsumableSlotType.Ammunition:
                                // Ammunition takes its count from the caller's third int argument.
                                subID = parameters.Get<int>(2);
                                break;

                            default:
                                // For other items, Bought means installed, so -1 is sent. On
                                // SuccessBuy, an item with amount 1 becomes 1 + -1 = 0 and is
                                // removed by BuySellConsumableStoreCallback.
                                subID = consumableStatus == Status.Bought ? -1 : 1;
                                break;
                        }

                        List<UniversalParams> consumableParams = new List<UniversalParams>();
                        consumableParams.Add(new UniversalParams(ID, slotID, subID));

                        BuySellConsumables(consumableParams);
                    }
                    break;

                case Message.ConsumableInstall:
                    {
                        ID = parameters.Get<int>(0);
                        subID = parameters.Get<int>(2);
                        // Sends an install request. The slot changes only when the matching
                        // Install callback comes back through Reaction.
                        InstallConsumable(ID, parameters.Get<int>(1), subID);
                    }
                    break;

                case Message.DataRequest:
                    {
                        DataType dataType = parameters.Get<DataType>(0);
                        // Only the UI request for this unit's consumables is answered. Other data
                        // requests are left to other subscribers.
                        if (dataType != DataType.UI)
                            break;

                        DataKey key = parameters.Get<DataKey>(0);
                        if (key != DataKey.UnitConsumables)
                            break;

                        Event(Message.DataResponse, DataType.UI, DataKey.UnitConsumables, InstalledConsumables.GetHangarList().Cast<IUIConsumable>().ToList());
                    }
                    break;

                case Message.WindowClosed:
                    {
                        PSYWindow window = parameters.Get<PSYWindow>(0);
                        // Closing the shop writes the installed consumables to the JSON save.
                        if(window == PSYWindow.Shop)
                            SaveDataConsumableToJSON();
                    }
                    break;
            }
        }

        public void ClearBoughtConsumable()
        {
            // Clears only the ID list. The object list is left as is, and HasConsumable reads only
            // the IDs.
            boughtConsumablesIDs.Clear();
        }

        public void RemoveConsumable(IConsumableHangar cons, bool fromStorage = false)
        {
            int slotID = cons.SlotID;
            // A slot ID of -1 means the object does not carry its slot, so the installed copy with
            // the same ID is looked up. If nothing with that ID is installed, no slot is cleared.
            if (slotID == -1)
            {
                IConsumable installedCons = InstalledConsumables.GetByID(cons.ID);
                if (installedCons != null)
                    slotID = installedCons.SlotID;

                if (slotID != -1)
                    InstalledConsumables.RemoveBySlot(slotID);
            }
            else
            {
                InstalledConsumables.RemoveBySlot(slotID);
            }

            // With fromStorage the item is also dropped from the owned lists, so it cannot be
            // reinstalled for free.
            if (fromStorage)
            {
                RemoveBoughtConsumable(cons.ID);
            }

            // Always rebuilds settings. With fromStorage it also tells the store the item is gone.
            OnRemoveConsumable(cons.ID, fromStorage);
        }

        public void AddBoughtConsumable(IConsumableHangar cons, double _lifeTime)
        {
            // Only camouflages and decals are tracked as owned timed items. Calls for other types
            // return without effect.
            if (cons.SlotType != ConsumableSlotType.Camouflages && cons.SlotType != ConsumableSlotType.Decals)
            {
                return;
            }
            cons.SetUnit(this);
            // The lifetime is truncated to whole seconds and restarts even if the item was already
            // owned. For example, 90.7 becomes 90.
            ConsumableSetLifeTime(cons, (int)_lifeTime);

            // The ID check keeps the two owned lists free of duplicates.
            if (!boughtConsumablesIDs.Contains(cons.ID))
            {
                boughtConsumables.Add(cons);
                boughtConsumablesIDs.Add(cons.ID);
            }
        }

        void ConsumableSetLifeTime(IConsumableHangar cons, int lifeTime)
        {
            bool isNew = true;

            // Entries are matched by ID because the key object may be a different instance of the
            // same consumable. A match gets its remaining time reset instead of a second entry.
            foreach (var item in ConsumablesLifeTimes)
            {
                if (item.Key.ID == cons.ID)
                {
                    ConsumablesLifeTimes[item.Key].Set(lifeTime);
                    isNew = false;
                    break;
                }
            }

            if (isNew)
            {
                ConsumablesLifeTimes[cons] = new Clamper(lifeTime);
            }

            // The countdown coroutine is started once, on the first timed item, and runs through
            // the shared routine manager.
            if (lifeTimeRoutine == null)
            {
                lifeTimeRoutine = StaticContainer.RoutineManager.StartStaticRoutine(this, ConsumablesLifeTimeRoutine());
            }
        }

        IEnumerator ConsumablesLifeTimeRoutine()
        {
            WaitForSeconds waiter = new WaitForSeconds(1f);
            while (true)
            {
                foreach (var item in ConsumablesLifeTimes)
                {
                    // An entry that has reached its minimum is reset, removed from the timer
                    // table, and its item is uninstalled and dropped from ownership.
                    if(item.Value.Minimum)
                    {
                        Debug.LogError("Удалена расходка по времени: " + Name + ", id: " + item.Key.ID + ", slot: " + item.Key.SlotID);
                        item.Value.Refresh();
                        consumablesLifeTimes.Remove(item.Key);

                        RemoveConsumable(item.Key, true);
                        // The break is required because the dictionary was just changed inside its
                        // own foreach. Entries after this one in enumeration order are not
                        // decremented in this pass.
                        break;
                    }

                    // One second is taken off per tick. For example, a 3-second item reaches its
                    // minimum after three ticks and is removed on the fourth.
                    item.Value.Current -= 1;
                }

                yield return waiter;
            }
        }

        void RemoveBoughtConsumable(int consID)
        {
            // Removes the first matching entry from each owned list. The two lists are kept in
            // step this way.
            boughtConsumablesIDs.Remove(consID);
            for (int i = 0; i < boughtConsumables.Count; i++)
            {
                if (boughtConsumables[i].ID == consID)
                {
                    boughtConsumables.RemoveAt(i);
                    break;
                }
            }
        }

        public IConsumable GetBoughtConsumable(int consID)
        {
            if (boughtConsumables.Count == 0)
            {
                return null;
            }

            for (int i = 0; i < boughtConsumables.Count; i++)
            {
                if (boughtConsumables[i].ID == consID)
                {
                    return boughtConsumables[i];
                }
            }

            // The log is reached only when owned items exist but none has this ID. With no owned
            // items at all, null is returned without logging.
            Debug.LogError("Try get bought consumables " + consID + ": == NULL, vehicle: " + ID);
            return null;
        }

        public Status GetConsumableStatus(int consID)
        {
            IConsumable installedCons = InstalledConsumables.GetByID(consID);
            // An installed camouflage or decal reports Installed, while any other installed item
            // reports Bought. An item that is not installed is Bought if it is owned and Unlocked
            // otherwise.
            if (installedCons != null)
            {
                if (installedCons.SlotType == ConsumableSlotType.Camouflages || installedCons.SlotType == ConsumableSlotType.Decals)
                {
                    return Status.Installed;
                }
                return Status.Bought;
            }
            return HasConsumable(consID) ? Status.Bought : Status.Unlocked;
        }

        public List<IUIParameter> GetDamageForUI(bool baseParameters, bool appliedDeltas = false)
        {
            List<UIParameter> _parameters = new List<UIParameter>();
            // Lists every ammunition type available to this unit from the catalog, installed or
            // not, so each shell gets its own damage bar.
            List<IConsumableHangar> shells = StaticContainer.MainData.GetConsumablesByUnit(ID, ConsumableSlotType.Ammunition).Cast<IConsumableHangar>().ToList();

            IConsumableHangar shell;
            for (int i = 0; i < shells.Count; i++)
            {
                shell = shells[i];
                Clamper damage = GetDamageByShell(shell, !baseParameters);
                Clamper currentParam = new Clamper(0, damage.Max, GetMaxParameter(Setting.Damage));
                // With appliedDeltas, the delta is current damage minus the damage shown. When
                // base damage is shown this is the gain from modules and consumables. When current
                // damage is shown it is zero.
                float delta = !appliedDeltas ? (float)Clamper.Zero : GetDamageByShell(shell, true).Max - damage.Max;
                _parameters.Add(new UIParameter(currentParam, delta, 0, 0, shell.IsGolden ? Setting.GoldDamage : Setting.SilverDamage));
            }

            return _parameters.Cast<IUIParameter>().ToList();
        }

        public bool HasConsumable(int consID)
        {
            return boughtConsumablesIDs.Contains(consID);
        }

        public void ApplyModule(Dictionary<VehicleParameter, ObscuredFloat> _params, ModuleType type, int level, bool positive)
        {
            // Level 0 means no upgrade is fitted. Level n reads entry n - 1 of the upgrade arrays,
            // so level 3 uses the third entry.
            if (level < 1)
                return;

            if (Info == null)
                return;

            TankModuleInfos.Module info = null;
            VehicleInfo.ModuleUpgrade upgrade = null;
            switch (type)
            {
                case ModuleType.Reloader:
                    info = TankModules.reloader;
                    upgrade = Info.reloaderUpgrades[level - 1];
                    break;
                case ModuleType.Cannon:
                    info = TankModules.cannon;
                    upgrade = Info.cannonUpgrades[level - 1];
                    break;
                case ModuleType.Engine:
                    info = TankModules.engine;
                    upgrade = Info.engineUpgrades[level - 1];
                    break;
                case ModuleType.Armor:
                    info = TankModules.armor;
                    upgrade = Info.armorUpgrades[level - 1];
                    break;
                case ModuleType.Tracks:
                    info = TankModules.tracks;
                    upgrade = Info.tracksUpgrades[level - 1];
                    break;
            }
            // Module types without a case leave info null and change nothing.
            if (info == null)
                return;

            // The += reads the existing entry first, so every affected parameter must already be a
            // key in _params. Passing positive false takes back a gain applied earlier.
            if (info.primaryParameter != VehicleParameter.None)
                _params[info.primaryParameter] += positive ? upgrade.primaryGain : -upgrade.primaryGain;

            if (info.secondaryParameter != VehicleParameter.None)
                _params[info.secondaryParameter] += positive ? upgrade.secondaryGain : -upgrade.secondaryGain;
        }

        public void BuySellConsumables(List<UniversalParams> parameters, bool autoBuy = false)
        {
            List<UniversalParams> installConsumables = new List<UniversalParams>();

            for (int i = 0; i < parameters.Count; i++)
            {
                // Entries with count 0 are install-only. They are moved out of the caller's list
                // in place, and i is decremented so the next entry is not skipped.
                if (parameters[i].Get<int>(2) == 0)
                {
                    installConsumables.Add(parameters[i]);
                    parameters.RemoveAt(i);
                    i--;
                }
            }
            if (installConsumables.Count > 0)
            {
                InstallConsumables(installConsumables);
            }

            // The remaining entries are sent as a Buy action, even when none are left.
            Event(Message.StoreAction, StoreActionType.Buy, StoreItemType.Consumable, this.ID, parameters, autoBuy);
        }

        void ConsumableStoreCallback(List<UniversalParams> parameters, StoreActionType actionType)
        {
            List<UniversalParams> parametersForInstall = new List<UniversalParams>();
            List<IUIConsumable> consumables = new List<IUIConsumable>();

            switch (actionType)
            {
                case StoreActionType.SuccessBuy:
                    {
                        int currentID;
                        int count;
                        for (int i = 0; i < parameters.Count; i++)
                        {
                            currentID = parameters[i].Get<int>(0);
                            count = parameters[i].Get<int>(2);
                            // Works on the catalog's work copy of the consumable, not on the
                            // installed instance.
                            IConsumableHangar currentConsumable = (IConsumableHangar)StaticContainer.MainData.GetConsumableByID(currentID).GetWorkConsumable();

                            // True means the item is not installed and needs a slot. False means
                            // its amount was changed in place or it was removed.
                            if (BuySellConsumableStoreCallback(currentConsumable, count))
                            {
                                parametersForInstall.Add(parameters[i]);
                            }
                            else
                            {
                                consumables.Add((IUIConsumable)currentConsumable);
                            }

                            // After the goto from SuccessSell, actionType still holds SuccessSell,
                            // so sold items are not recorded as owned. AddBoughtConsumable also
                            // ignores every type except camouflages and decals.
                            if (actionType == StoreActionType.SuccessBuy)
                            {
                                AddBoughtConsumable(currentConsumable, currentConsumable.LifeTime);
                            }
                        }
                        if (parametersForInstall.Count > 0)
                        {
                            // Items that need a slot go through the Install branch by recursion,
                            // which sends the single ConsumableBought event.
                            ConsumableStoreCallback(parametersForInstall, StoreActionType.Install);
                        }
                        else
                        {
                            Event(Message.ConsumableBought, consumables, true);
                        }
                    }
                    break;

                case StoreActionType.SuccessSell:
                    goto case StoreActionType.SuccessBuy;

                case StoreActionType.Install:
                    {
                        int currentID;
                        int slotID;
                        int count;
                        for (int i = 0; i < parameters.Count; i++)
                        {
                            currentID = parameters[i].Get<int>(0);
                            slotID = parameters[i].Get<int>(1);
                            count = parameters[i].Get<int>(2);
                            IConsumableHangar consumable = null;
                            // The owned instance is preferred so that its lifetime state is kept.
                            // Otherwise the catalog entry is used.
                            if (HasConsumable(currentID))
                            {
                                consumable = (IConsumableHangar)GetBoughtConsumable(currentID);
                            }
                            else
                            {
                                consumable = (IConsumableHangar)StaticContainer.MainData.GetConsumableByID(currentID);
                            }
                            consumables.Add((IUIConsumable)consumable);
                            // Calls the per-slot overload, so the install lands in the slot given
                            // by the entry.
                            ConsumableStoreCallback(currentID, slotID, count, actionType);
                        }
                        // One notification is sent for the whole batch after all slots are
                        // updated.
                        Event(Message.ConsumableBought, consumables, true);
                    }
                    break;
            }
        }

        bool BuySellConsumableStoreCallback(IConsumableHangar consumable, int count)
        {
            // Looks up the installed copy by ID, so a match is the same consumable type in
            // whatever slot it occupies.
            IConsumableHangar currentConsumable = (IConsumableHangar)InstalledConsumables.GetByID(consumable.ID);
            IConsumableHangar workConsumable = consumable;
            if (currentConsumable != null)
            {
                if (workConsumable.ID == currentConsumable.ID)
                {
                    // The count may be negative when selling. For example, amount 2 with count -2
                    // gives 0, so the item is removed, while count 3 gives 5, which also becomes
                    // the new base amount.
                    if ((int)currentConsumable.Amount.Current + count <= 0)
                    {
                        RemoveConsumable(currentConsumable);
                        return false;
                    }
                    currentConsumable.Amount.Current += count;
                    currentConsumable.AmountBase.Current = currentConsumable.Amount.Current;
                    return false;
                }
                else
                {
                    RemoveConsumable(currentConsumable);
                }
            }
            return true;
        }

        public void InstallConsumables(List<UniversalParams> parameters)
        {
            // Does not change slots itself. It asks the store to confirm, and the result returns
            // as an Install StoreCallBack.
            Event(Message.StoreAction, StoreActionType.Install, StoreItemType.Consumable, ID, parameters);
        }

        public void InstallConsumable(int consID, int slotID, int count)
        {
            InstallConsumables(new List<UniversalParams> { new UniversalParams(consID, slotID, count) });
        }

        void ConsumableStoreCallback(int currentConsumableID, int slotID, int count, StoreActionType actionType)
        {
            // Only the occupant of the target slot is compared, not other slots holding the same
            // ID.
            IConsumableHangar currentITunslotConsumable = (IConsumableHangar)InstalledConsumables.GetBySlot(slotID);
            IConsumableHangar workConsumable = null;
            if (HasConsumable(currentConsumableID))
            {
                workConsumable = (IConsumableHangar)GetBoughtConsumable(currentConsumableID);
            }
            else
            {
                workConsumable = (IConsumableHangar)StaticContainer.MainData.GetConsumableByID(currentConsumableID).GetWorkConsumable();
            }

            if (actionType == StoreActionType.SuccessBuy || actionType == StoreActionType.SuccessSell)
            {
                if (currentITunslotConsumable == null)
                {
                    OnInstallConsumable(slotID, workConsumable, count, count);
                    return;
                }

                if (workConsumable.ID == currentITunslotConsumable.ID)
                {
                    if ((int)currentITunslotConsumable.Amount.Current + count <= 0)
                    {
                        RemoveConsumable(currentITunslotConsumable);
                        return;
                    }

                    currentITunslotConsumable.Amount.Current += count;
                    currentITunslotConsumable.AmountBase.Current = currentITunslotConsumable.Amount.Current;
                    return;
                }

                RemoveConsumable(currentITunslotConsumable);
            }
            else if (actionType == StoreActionType.Install)
            {
                if (currentITunslotConsumable != null)
                {
                    // The same item in the slot just has its amount adjusted, and it is removed
                    // when the total would drop to zero or below.
                    if (workConsumable.ID == currentITunslotConsumable.ID)
                    {
                        if ((int)currentITunslotConsumable.Amount.Current + count <= 0)
                        {
                            RemoveConsumable(currentITunslotConsumable);
                            return;
                        }

                        currentITunslotConsumable.Amount.Current += count;
                        currentITunslotConsumable.AmountBase.Current = currentITunslotConsumable.Amount.Current;
                        return;
                    }
                    else
                    {
                        // The occupant is removed to free the slot. Camouflages and decals keep
                        // their ownership so they can be refitted, while other types are dropped
                        // from the owned lists too.
                        RemoveConsumable(currentITunslotConsumable, !(currentITunslotConsumable.SlotType == ConsumableSlotType.Camouflages || currentITunslotConsumable.SlotType == ConsumableSlotType.Decals));
                    }
                }
                // Count is used as both the current and base amount of the newly fitted item.
                OnInstallConsumable(slotID, workConsumable, count, count);
            }
        }

        public void OnInstallConsumable(int slotID, int consId, int count, int countBase, bool recalculate = true)
        {
            // Resolves the ID to the catalog's work copy before installing.
            IConsumableHangar cons = (IConsumableHangar)StaticContainer.MainData.GetConsumableByID(consId).GetWorkConsumable();
            OnInstallConsumable(slotID, cons, count, countBase, recalculate);
        }

        public void OnInstallConsumable(int slotID, IConsumableHangar cons, int count, int countBase, bool recalculate = true)
        {
            if (cons.SlotType == ConsumableSlotType.Camouflages || cons.SlotType == ConsumableSlotType.Decals)
            {
                // A camouflage or decal with no remaining lifetime is refused and logged, so
                // expired items cannot be refitted.
                if (cons.LifeTime <= 0)
                {
                    Debug.LogError("RETURN OnInstallConsumable() " + cons.ID + " count: " + count + ", " + countBase + ", slotID: " + slotID + ", LIFETIME: " + cons.LifeTime);
                    return;
                }
            }
            IConsumable currentConsumable = InstalledConsumables.GetBySlot(slotID);
            if (currentConsumable != null)
            {
                // When the same item is already in the slot, the call returns without updating its
                // amounts.
                if (currentConsumable.ID == cons.ID)
                {
                    return;
                }
                else
                {
                    // The previous occupant is removed without dropping its ownership.
                    RemoveConsumable((IConsumableHangar)currentConsumable, false);
                }
            }

            cons.Amount.Current = count;
            cons.AmountBase.Current = countBase;

            cons.ChangeStatus(Status.Bought);
            
            InstalledConsumables.AddBySlot(slotID, cons);

            // Only these slot types add setting deltas, matching GetConsumableDeltas, so
            // ammunition never triggers a rebuild.
            switch (cons.SlotType)
            {
                case ConsumableSlotType.Provisions:
                case ConsumableSlotType.Equipment:
                case ConsumableSlotType.Decals:
                case ConsumableSlotType.Camouflages:
                    // LoadConsumable passes false. Init calls it after CalculateSettings, so
                    // restored items' deltas enter Settings only on the next RefreshParameters.
                    if (recalculate)
                    {
                        RefreshParameters();
                    }
                    break;
            }

        }

        void OnRemoveConsumable(int consId, bool death = false)
        {
            RefreshParameters();

            if (death)
            {
                // The catalog entry is passed to the store along with the ID.
                IStore store = ExtensionMethods.Instance<IStore>(StaticType.Store);
                //для возврата в магазине на старый цвет слота
                store.Event(Message.StoreCallBack, consId, new List<IUIConsumable> { (IUIConsumable)StaticContainer.MainData.GetConsumableByID(consId) });
            }
        }

        public void RefreshParameters()
        {
            // The reset must come first, or CalculateSettings would layer modules and consumables
            // onto the previous result again.
            ApplyBaseSettings();
            CalculateSettings();
        }

        public void ChangeExpa(int delta)
        {
            // The gain is scaled and rounded. For example, 15 with factor 1.5 gives 22.5, which
            // Mathf.RoundToInt rounds to 22 because halves go to the even integer.
            expa += Mathf.RoundToInt(delta * ExpaFactor);
        }

        public Clamper GetDamageByShell(IConsumable consumable, bool current)
        {
            List<IConsumableHangar> shells = StaticContainer.MainData.GetConsumablesByUnit(ID, ConsumableSlotType.Ammunition).Cast<IConsumableHangar>().ToList();
            // current false uses base settings and current true uses effective settings.
            Settings settings = !current ? BaseSettings : Settings;
            if (consumable == null)
            {
                Debug.LogError("GetDamageByShell() Consumable == null");
                // A null shell falls back to the first ammunition type of this unit.
                return settings[Setting.Damage] + settings[Setting.Damage] * shells[0].Settings[Setting.Damage];
            }

            for (int i = 0; i < shells.Count; i++)
            {
                if (shells[i].ID == consumable.ID)
                {
                    // Damage is the vehicle damage plus the vehicle damage scaled by the shell's
                    // damage setting, using Clamper arithmetic.
                    return settings[Setting.Damage] + settings[Setting.Damage] * shells[i].Settings[Setting.Damage];
                }
            }
            // A shell that is not in this unit's ammunition list gets the plain vehicle damage.
            return settings[Setting.Damage];
        }

        public void ApplyModules()
        {
            modules.Apply();
        }

        public void CalculateSettings()
        {
            ApplyModules();
            // The snapshot is taken between modules and consumables, so UnconsumabledSettings
            // holds module effects but not consumable deltas.
            unconsumabledSettings = Settings.Clone();
            ApplyConsumablesParameters();
        }

        public void ApplyBaseSettings()
        {
            // Init(false) is applied to base, the clone replaces settings, and the new effective
            // settings are initialized the same way.
            baseSettings.Init(false);
            settings = baseSettings.Clone();
            Settings.Init(false);
        }

        public float GetMaxParameter(Setting paramName)
        {
            // A parameter missing from the maximal settings is logged and gets 0 as its scale.
            if (!maximalSettings.Contains(paramName))
            {
                Debug.LogError("GetMaxParameter() " + paramName + " == NULL, vehicle: " + Name);
                return 0f;
            }
            return maximalSettings[paramName].Max;
        }

        /// <summary>
        /// A relative folder name, so it resolves against the process working directory when used
        /// with File and Directory.
        /// </summary>
        static string folderJSONData = "JSONData" + Path.DirectorySeparatorChar;

        public void LoadConsumable()
        {
            List<HangarConsumableForSave> list = LoadMiniJSON();
            // A missing folder or file means nothing was saved, and the vehicle keeps its current
            // slots.
            if (list == null)
                return;

            foreach (var i in list)
            {
                IConsumableHangar currentConsumable = null;
                currentConsumable = (IConsumableHangar)StaticContainer.MainData.GetConsumableByID(i.id).GetWorkConsumable();

                // Timed items are restored only if already owned, so ownership has to be recorded
                // through AddBoughtConsumable before this runs.
                if(currentConsumable.SlotType == ConsumableSlotType.Camouflages || currentConsumable.SlotType == ConsumableSlotType.Decals)
                {
                    if (!HasConsumable(currentConsumable.ID))
                    {
                        Debug.LogError("no cons: " + currentConsumable.ID);
                        continue;
                    }
                }

                // The saved slot and amounts overwrite the work copy before it is installed,
                // without a settings rebuild.
                currentConsumable.SlotID = i.slotID;
                currentConsumable.Amount = i.amount.Clone();
                currentConsumable.AmountBase = i.amountBase.Clone();
                OnInstallConsumable(currentConsumable.SlotID, currentConsumable, (int)currentConsumable.Amount.Current, (int)currentConsumable.AmountBase.Current, false);
            }
        }

        public List<HangarConsumableForSave> LoadMiniJSON()
        {
            string jsonData;
            // The file path is the folder plus ID plus ".txt". For example, vehicle 7 reads
            // JSONData/7.txt on a system that uses "/" as separator.
            string directory = folderJSONData + ID + ".txt";
            if (!Directory.Exists(folderJSONData))
            {
                return null;
            }
            if (!File.Exists(directory))
            {
                return null;
            }

            jsonData = File.ReadAllText(directory);
            Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(jsonData);

            List<HangarConsumableForSave> consumables = new List<HangarConsumableForSave>();
            // The saved object is expected to be keyed "0", "1" and so on with no gaps. Entry i is
            // read by the key i.ToString(), so a missing index throws KeyNotFoundException. An
            // empty object gives an empty list.
            for (int i = 0; i < json.Count; i++)
            {
                Dictionary<string, object> dict = (Dictionary<string, object>)json[i.ToString()];
                HangarConsumableForSave cons = new HangarConsumableForSave();
                cons.id = Convert.ToInt32(dict["id"]);
                cons.name = Convert.ToString(dict["name"]);
                // Enum.Parse accepts either the enum member's name or its numeric text.
                cons.slotType = (ConsumableSlotType)Enum.Parse(typeof(ConsumableSlotType), dict["slotType"].ToString());
                cons.slotID = Convert.ToInt32(dict["slotID"]);

                Dictionary<string, object> ammountDict = (Dictionary<string, object>)dict["amount"];
                cons.amount = new Clamper();
                // MiniJSON numbers are converted with Convert.ToSingle, so integer or floating
                // values in the file both load.
                cons.amount.Min = Convert.ToSingle(ammountDict["min"]);
                cons.amount.Current = Convert.ToSingle(ammountDict["current"]);
                cons.amount.Max = Convert.ToSingle(ammountDict["max"]);

                Dictionary<string, object> ammountBaseDict = (Dictionary<string, object>)dict["amountBase"];
                cons.amountBase = new Clamper();
                cons.amountBase.Min = Convert.ToSingle(ammountBaseDict["min"]);
                cons.amountBase.Current = Convert.ToSingle(ammountBaseDict["current"]);
                cons.amountBase.Max = Convert.ToSingle(ammountBaseDict["max"]);

                consumables.Add(cons);
            }
            return consumables;
        }

        public void SaveDataConsumableToJSON()
        {
            List<IConsumableHangar> consumables = InstalledConsumables.GetHangarList();
            if (consumables.Count == 0)
            {
                // With nothing installed an empty object is saved, so LoadMiniJSON later returns
                // an empty list instead of stale slots.
                JSONController.Save(ID, Json.Serialize(new Dictionary<string, object>()));
                return;
            }

            List<HangarConsumableForSave> list = new List<HangarConsumableForSave>();
            foreach (var i in consumables)
            {
                list.Add(new HangarConsumableForSave(i));
            }

            List<HangarConsumableForSave> tempConsumables = new List<HangarConsumableForSave>();
            Dictionary<string, object> jsonDict = new Dictionary<string, object>();

            // The loop index becomes the JSON key, which gives the consecutive "0", "1" keys
            // LoadMiniJSON depends on.
            for (int id = 0; id < consumables.Count; id++)
            {
                tempConsumables.Add(new HangarConsumableForSave(consumables[id]));

                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("id", consumables[id].ID);
                dict.Add("name", consumables[id].Name);
                dict.Add("slotType", consumables[id].SlotType);
                dict.Add("slotID", consumables[id].SlotID);

                Dictionary<string, object> amountDict = new Dictionary<string, object>();
                amountDict.Add("min", consumables[id].Amount.Min);
                amountDict.Add("current", consumables[id].Amount.Current);
                amountDict.Add("max", consumables[id].Amount.Max);

                dict.Add("amount", amountDict);

                Dictionary<string, object> amountBaseDict = new Dictionary<string, object>();
                amountBaseDict.Add("min", consumables[id].AmountBase.Min);
                amountBaseDict.Add("current", consumables[id].AmountBase.Current);
                amountBaseDict.Add("max", consumables[id].AmountBase.Max);

                dict.Add("amountBase", amountBaseDict);

                jsonDict.Add(id.ToString(), dict);
            }

            string jsonData = Json.Serialize(jsonDict);
            JSONController.Save(ID, jsonData);
        }

        public void ApplyCrewParameters()
        {
            // Delegates to the crew with false as the second argument.
            crew.ApplyParameters(this, false);
        }

        void ApplyConsumablesParameters()
        {
            // The summed consumable deltas are added to the effective settings after the snapshot
            // in CalculateSettings.
            Settings parameters = GetConsumableDeltas().Clone();
            settings += parameters;
        }

        Settings GetConsumableDeltas()
        {
            // This local hides the settings field. It starts empty and only accumulates deltas.
            Settings settings = new Settings();
            List<IConsumableHangar> installedConsumables = InstalledConsumables.GetHangarList();
            IConsumableHangar consumable = null;
            for (int i = 0; i < installedConsumables.Count; i++)
            {
                consumable = installedConsumables[i];
                // Ammunition and other slot types add no deltas. Their effect on damage is worked
                // out per shell in GetDamageByShell.
                switch (consumable.SlotType)
                {
                    case ConsumableSlotType.Provisions:
                    case ConsumableSlotType.Equipment:
                    case ConsumableSlotType.Decals:
                    case ConsumableSlotType.Camouflages:
                        settings += consumable.GetDeltas(this);
                        break;
                }
            }
            settings.Init(false);
            return settings;
        }

        public void ChangeStatus(Status newStatus)
        {
            // The setter only updates memory, and Save then writes PlayerPrefs and the status
            // saver.
            Status = newStatus;
            Save(SaveKey.Status);
        }

        void CreateSaver(SaveKey key)
        {
            // Each saver nests the key under Unit and this ID and is seeded with the current
            // value. It is built only once, so later values go through Set.
            switch (key)
            {
                case SaveKey.Status:
                    {
                        if (statusSaver == null)
                        {
                            statusSaver = new SaveInt(SaveKey.Unit, this.ID);
                            statusSaver.SetDepth(new SaveInt(SaveKey.Status, (int)Status));
                        }
                    }
                    break;
                case SaveKey.Crew:
                    {
                        if (crewSaver == null)
                        {
                            crewSaver = new SaveInt(SaveKey.Unit, this.ID);
                            crewSaver.SetDepth(new SaveInt(SaveKey.Crew, crew.CurrentLevel));
                        }
                    }
                    break;
                case SaveKey.Expa:
                    {
                        if (expaSaver == null)
                        {
                            expaSaver = new SaveInt(SaveKey.Unit, this.ID);
                            expaSaver.SetDepth(new SaveInt(SaveKey.Expa, expa));
                        }
                    }
                    break;
            }
        }

        public void Save(SaveKey key)
        {
            CreateSaver(key);
            SaveParameter param = null;
            switch (key)
            {
                case SaveKey.Status:
                    {
                        // Status and experience go to both PlayerPrefs under Name-based keys and
                        // the saver. Crew level goes only to the saver.
                        PlayerPrefs.SetInt(Name + "_Status", (int)Status);
                        param = statusSaver;
                        param.Set((int)Status);
                    }
                    break;
                case SaveKey.Crew:
                    {
                        param = crewSaver;
                        param.Set(crew.CurrentLevel);
                    }
                    break;
                case SaveKey.Expa:
                    {
                        PlayerPrefs.SetInt(Name + "_Expa", expa);
                        param = expaSaver;
                        param.Set(expa);
                    }
                    break;
            }
            param.Save();
        }

        public void Load(SaveKey key)
        {
            CreateSaver(key);
            SaveParameter param = null;
            switch (key)
            {
                case SaveKey.Status:
                    {
                        // The status is read from PlayerPrefs, not the saver, and ChangeStatus
                        // writes it straight back to both stores.
                        Status status = (Status)PlayerPrefs.GetInt(Name + "_Status", (int)defaultStatus);
                        ChangeStatus(status);
                    }
                    break;

                case SaveKey.Crew:
                    {
                        // The crew level comes from the saver, defaulting to 0.
                        crew.CurrentLevel = crewSaver.Load(0);
                    }
                    break;

                case SaveKey.Expa:
                    {
                        // Experience is read from PlayerPrefs, defaulting to 0, with no ExpaFactor
                        // applied.
                        int expaValue = PlayerPrefs.GetInt(Name + "_Expa", 0);
                        expa = expaValue;
                    }
                    break;
            }
        }

        public void Research()
        {
            // The data handler is subscribed only for the length of this call so that the unlock
            // request reaches it. The removal at the end also removes it if it had been subscribed
            // before.
            AddSubscriber(ExtensionMethods.Instance(StaticType.DataHandler));
            ChangeStatus(Status.Examined);

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            List<int> IDs = new List<int>();
            for (int i = 0; i < UnlockUnits.Count; i++)
            {
                IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(UnlockUnits[i]);
                // Only vehicles that exist and are still Locked are sent for unlocking.
                if (unit != null && unit.Status == Status.Locked)
                    IDs.Add(unit.ID);
            }
            parameters.Add("unitId", IDs);
            Event(Message.DataRequest, DataType.Server, DataKey.UnlockVehicle, parameters);

            // Tells the static container that research succeeded for this vehicle.
            StaticContainer.Get(StaticType.StaticContainer).Event(Message.StoreCallBack, StoreActionType.SuccessExamine, StoreItemType.Vehicle, id);
            RemoveSubscriber(ExtensionMethods.Instance(StaticType.DataHandler));
        }

        public void Unlock()
        {
            ChangeStatus(Status.Unlocked);

            // Changes and persists the status, then reports the unlock through the static
            // container.
            StaticContainer.Get(StaticType.StaticContainer).Event(Message.StoreCallBack, StoreActionType.SuccessUnlock, StoreItemType.Vehicle, id);
        }

        public void SendCrewInfo()
        {
            Event(Message.CrewUpdated);
        }

        public void InitStatus()
        {
            // The saved status is loaded first, and then the data container applies server data to
            // this unit.
            Load(SaveKey.Status);

            LoadFromServer();
        }

        public void LoadFromServer()
        {
            StaticContainer.Get<IDataContainer>(StaticType.DataContainer).ApplyUnit(this);
        }

        public void Init()
        {
            InitStatus();

            // The maximal settings are initialized once so that UI bars have a scale even for
            // vehicles the player does not own.
            maximalSettings.Init(false);
            ApplyBaseSettings();

            // Only bought or examined vehicles get modules, computed settings, consumables and
            // auto-buy flags. Others keep settings equal to base.
            if (Status == Status.Bought || Status == Status.Examined)
            {
                Modules.Init(this);
                CalculateSettings();
                LoadConsumable();
                ConsumablesAutoBuyLoad();
            }
        }

        public void CrewInit(bool reset = false)
        {

        }

        public void CrewLevelUp(bool auto = false)
        {

        }

        public DataKey CrewTraining(bool auto)
        {
            // Returns the boost key while training is running and the training key otherwise. The
            // auto argument is not read.
            if (crew.IsUpgrading)
            {
                return DataKey.CrewBoost;
            }

            return DataKey.CrewTrain;
        }

        public void CrewBoost()
        {

        }

        public void OnModuleUpgrade(VehicleModule module, bool boosted = false, bool start = true)
        {
            // Settings are rebuilt before notifying, so subscribers see the upgraded values.
            RefreshParameters();
            Event(Message.ModuleBought, ID, module, boosted, start);
            // Also sends a module warning notification directly to the notification dispatcher
            // with the boost and start flags and this ID.
            ExtensionMethods.Instance(StaticType.NotificationDispatcher).Reaction(Message.Notification, NotificationType.Module, NotificationState.Warning, boosted, start, ID);
        }

        public void StopAllRoutines()
        {
            // Stops only the crew training routine. The consumable lifetime coroutine is not
            // stopped here.
            crew.StopTrainingRoutine();
        }
    }
}
