/*
 * Caches vehicle, decal, camouflage and consumable rows from the game's server data and copies
 * them onto hangar objects when asked. On Awake it registers itself in StaticContainer, and on
 * Start it subscribes to the GameData and Console senders. A summary-data message fills the
 * consumable cache and is split into slot, daily-bonus and reward messages, which are re-sent to
 * this object's own subscribers. Decal, camouflage, unit and offer tables are built lazily from
 * GameData storage on first access. ApplyUnit joins a server unit row with the player's profile
 * upgrades to set prices, status, owned cosmetics and per-level module data.
 */
namespace RENRELOR
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Acts as both a sender and a receiver: Reaction handles incoming messages, and Event
    /// rebroadcasts derived data to the list in Subscribers.
    /// </summary>
    public class DataContainer : MonoBehaviour, IDataContainer, IStatic, ISender, ISubscriber
    {
        private List<ISubscriber> subscribers;

        [SerializeField]
        private bool debug;
        /// <summary>
        /// Maps a unit id to its discount as a fraction from 0 to 1, built once from
        /// GameData.vehicleOffersList.
        /// </summary>
        private Dictionary<int, float> unitOffers;

        /// <summary>
        /// Filled only by ConsumablesReceive from summary data, not from vehiclesDataStorage.
        /// </summary>
        private Dictionary<int, Dictionary<string, object>> consumablesFromServer;
        private Dictionary<int, Dictionary<string, object>> decalsFromServer;
        private Dictionary<int, Dictionary<string, object>> camouflagesFromServer;
        private Dictionary<int, Dictionary<string, object>> unitsFromServer;

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.DataContainer;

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
            // The getter adds a prefix but the setter stores the raw value, so reading back after
            // a set gives the prefixed form.
            get => "[ARGUEStatic]" + name;
            set => name = value;
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                // Created on first access, so AddSubscriber and Event work even before any
                // subscriber exists.
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Ignoring a repeated subscriber keeps Event from delivering the same message twice to
            // one receiver.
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
            // Walks the live list by index, so subscribers see messages in the order they were
            // added.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Cheat:
                {
                    CONSOLE.Cheat cheat = parameters.Get<CONSOLE.Cheat>(0);

                    switch (cheat)
                    {
                        case CONSOLE.Cheat.SetServer:
                        {
                            // Stores the requested server address in PlayerPrefs under "URL"; it
                            // takes effect wherever that key is read next.
                            PlayerPrefs.SetString("URL", parameters.Get<string>(0));
                            break;
                        }
                    }

                    break;
                }
                case Message.ServerDataReceived:
                {
                    ServerDataType serverOperationID = parameters.Get<ServerDataType>(0);

                    // Summary data is split in a fixed order: slot prices, then the consumable
                    // cache, then daily bonuses, then rewards, each read from the parameters by
                    // its type and index.
                    if (serverOperationID == ServerDataType.SummaryData)
                    {
                        SlotsDataReceived(parameters.Get<Dictionary<string, object>>(0));

                        UnitsDataReceived(parameters.Get<Dictionary<string, object>>(1));

                        DailyDataReceived(parameters.Get<List<object>>(0));

                        RewardsDataReceived(parameters.Get<CurrencyValue>(0));
                    }

                    break;
                }
            }
        }

        private Dictionary<int, float> UnitOffers
        {
            get
            {
                // Built only once per instance, so offers that arrive after the first read are not
                // picked up.
                if (unitOffers == null)
                {
                    unitOffers = new Dictionary<int, float>();

                    if (GameData.vehicleOffersList != null)
                    {
                        for (int i = 0; i < GameData.vehicleOffersList.Count; i++)
                        {
                            Dictionary<string, object> dictionary = (Dictionary<string, object>)GameData.vehicleOffersList[i];

                            // Converts a percentage to a fraction: a discount of 25 is stored as
                            // 0.25, and a later entry with the same id overwrites the earlier one.
                            unitOffers[dictionary.ExtractOrDefault("id", 0)] = dictionary.ExtractOrDefault("discount", 0f) / 100f;
                        }
                    }
                }

                return unitOffers;
            }
        }

        private Dictionary<int, Dictionary<string, object>> Consumables
        {
            get
            {
                // Unlike Decals and Camouflages, this getter never loads anything itself; it only
                // guards against null until ConsumablesReceive adds rows.
                if (consumablesFromServer == null)
                {
                    consumablesFromServer = new Dictionary<int, Dictionary<string, object>>();
                }

                return consumablesFromServer;
            }

            set
            {
                consumablesFromServer = value;
            }
        }

        private Dictionary<int, Dictionary<string, object>> Decals
        {
            get
            {
                // The table is rebuilt whenever it is empty as well as null, so while the storage
                // holds no decals every access scans it again.
                if (decalsFromServer == null || decalsFromServer.Count == 0)
                {
                    decalsFromServer = new Dictionary<int, Dictionary<string, object>>();

                    JsonPrefs jsonPrefs = new JsonPrefs(GameData.vehiclesDataStorage);

                    List<Dictionary<string, object>> decals = jsonPrefs.ValueObjectList("decals", new List<object>()).Select(x => (Dictionary<string, object>)x).ToList();

                    foreach (Dictionary<string, object> decal in decals)
                    {
                        int decalId = -1;

                        // An entry that yields no id keeps -1 as its key.
                        decal.Extract("id", ref decalId, true);

                        // When ids repeat, the first row is kept and later ones are dropped, with
                        // an error logged only when debug is on.
                        if (!decalsFromServer.ContainsKey(decalId))
                        {
                            decalsFromServer.Add(decalId, decal);
                        }
                        else if (debug)
                        {
                            Debug.LogError("Decal " + decalId + " already exists!");
                        }
                    }
                }

                return decalsFromServer;
            }
        }

        private Dictionary<int, Dictionary<string, object>> Camouflages
        {
            get
            {
                // Follows the same rules as Decals, reading the "patterns" list: it rebuilds when
                // empty, keeps the first row for a repeated id, and logs only in debug mode.
                if (camouflagesFromServer == null || camouflagesFromServer.Count == 0)
                {
                    camouflagesFromServer = new Dictionary<int, Dictionary<string, object>>();

                    JsonPrefs jsonPrefs = new JsonPrefs(GameData.vehiclesDataStorage);

                    List<Dictionary<string, object>> camouflages = jsonPrefs.ValueObjectList("patterns", new List<object>()).Select(x => (Dictionary<string, object>)x).ToList();

                    foreach (Dictionary<string, object> camouflage in camouflages)
                    {
                        int camouflageId = -1;

                        camouflage.Extract("id", ref camouflageId, true);

                        if (!camouflagesFromServer.ContainsKey(camouflageId))
                        {
                            camouflagesFromServer.Add(camouflageId, camouflage);
                        }
                        else if (debug)
                        {
                            Debug.LogError("Camouflage " + camouflageId + " already exists!");
                        }
                    }
                }

                return camouflagesFromServer;
            }
        }

        private Dictionary<int, Dictionary<string, object>> Units
        {
            get
            {
                // Cached when non-null, so an empty result is not re-read, unlike the decal and
                // camouflage tables.
                if (unitsFromServer == null)
                {
                    unitsFromServer = new Dictionary<int, Dictionary<string, object>>();

                    List<object> units = GameData.vehiclesDataStorage.ExtractOrDefault<List<object>>("tanks");

                    Debug.Log("Units: " + (units != null ? units.Count.ToString() : "Null"), this);

                    if (units != null)
                    {
                        for (int i = 0; i < units.Count; i++)
                        {
                            Dictionary<string, object> unit = (Dictionary<string, object>)units[i];

                            int unitId = unit.ExtractOrDefault("id", 0);

                            // Dictionary.Add throws on a repeated key, so two rows with the same
                            // id, or two with no id, which both default to 0, stop the build.
                            unitsFromServer.Add(unitId, unit);
                        }
                    }
                }

                return unitsFromServer;
            }
        }

        public VehicleUpgrades GetModulesByUnitID(int unitID)
        {
            VehicleUpgrades value = null;

            // Returns null when the profile has no upgrade record for that unit.
            ProfileInfo.vehicleUpgrades.TryGetValue(unitID, out value);

            return value;
        }

        public void ApplyCamouflage(int unitID, CamouflageEntity entity)
        {
            Dictionary<string, object> camouflageInfo = null;

            // An unknown camouflage id leaves the entity unchanged; unitID plays no part in the
            // lookup.
            if (!Camouflages.TryGetValue(entity.ID, out camouflageInfo))
            {
                if (debug)
                {
                    Debug.LogError("Camouflage " + entity.ID + " is not found!");
                }

                return;
            }

            entity.LoadFromDictionary(camouflageInfo);
        }

        public void ApplyDecal(int unitID, DecalEntity entity)
        {
            Dictionary<string, object> decalInfo = null;

            // Decals are resolved the same way as camouflages, by entity ID alone.
            if (!Decals.TryGetValue(entity.ID, out decalInfo))
            {
                if (debug)
                {
                    Debug.LogError("Decal " + entity.ID + " is not found!");
                }

                return;
            }

            entity.LoadFromDictionary(decalInfo);
        }

        private void ApplyUnitPrices(VehicleHangar unit, Dictionary<string, object> prefs)
        {
            // The price list is rebuilt from scratch, so entries from an earlier ApplyUnit call do
            // not pile up.
            unit.Price.Clear();

            Dictionary<string, object> dictionary = prefs.ExtractOrDefault<Dictionary<string, object>>("price");

            unit.Price.Add(dictionary.ExtractOrDefault<CurrencyType>("currency", CurrencyType.Silver), dictionary.ExtractOrDefault("value", 0));

            Dictionary<string, object> dictionary2 = prefs.ExtractOrDefault<Dictionary<string, object>>("researchPrice");

            int value = dictionary2.ExtractOrDefault("value", 0);

            // A research cost is added as an Exp price only when it is positive, so a unit with
            // value 0 has just its purchase price.
            if (value > 0)
            {
                unit.Price.Add(CurrencyType.Exp, value);
            }

            Dictionary<string, object> dictionary3 = prefs.ExtractOrDefault<Dictionary<string, object>>("sellPrice");

            // The sell price falls back to Silver and 0 when the "sellPrice" fields are absent.
            unit.SellPrice.Type = dictionary3.ExtractOrDefault("currency", CurrencyType.Silver);

            unit.SellPrice.Amount = dictionary3.ExtractOrDefault("value", 0);
        }

        private void ApplyUnitSettings(VehicleHangar unit, Dictionary<string, object> unitFromServer)
        {
            List<SettingServer> settingsFromResponce = unitFromServer.GetSettingsFromResponce();

            for (int i = 0; i < settingsFromResponce.Count; i++)
            {
                SettingServer setting = settingsFromResponce[i];

                // The settings are added to BaseSettings without clearing it first.
                unit.BaseSettings.Add((Setting)setting.Setting, setting.Value);
            }
        }

        public void ApplyConsumable(int unitID, IConsumableEntity consumable)
        {
            Dictionary<string, object> consumableRow = null;

            // Returns silently when the id has not come in through summary data yet, so this call
            // only fills anything after SummaryData has been handled.
            if (!Consumables.TryGetValue(consumable.ID, out consumableRow))
            {
                return;
            }

            consumable.Name = consumableRow.ExtractOrDefault<string>("name");
            consumable.Description = consumableRow.ExtractOrDefault<string>("description");
            consumable.Type = (ConsumableType)consumableRow.ExtractOrDefault("type", 0);
            consumable.SlotType = (ConsumableSlotType)consumableRow.ExtractOrDefault("slotType", 0);
            consumable.ImpactType = (ImpactType)consumableRow.ExtractOrDefault("impactType", 0);
            consumable.IsVip = consumableRow.ExtractOrDefault("isVip", false);
            consumable.IsHidden = consumableRow.ExtractOrDefault("isHidden", false);
            consumable.ShowNotification = consumableRow.ExtractOrDefault("showNotification", false);

            List<object> units = consumableRow.ExtractOrDefault<List<object>>("units");

            // Each entry is unboxed as long before narrowing to int, because an unboxing cast must
            // name the exact boxed type.
            List<int> aviableUnits = new List<int>(units.Count);

            for (int i = 0; i < units.Count; i++)
            {
                aviableUnits.Add((int)((long)units[i]));
            }

            consumable.Units = aviableUnits;
            // A fresh Settings object replaces any earlier one, so server settings are not merged
            // with older values.
            consumable.Settings = new Settings();

            List<SettingServer> settings = consumableRow.GetSettingsFromResponce();

            if (settings != null)
            {
                for (int i = 0; i < settings.Count; i++)
                {
                    consumable.Settings.Add((Setting)settings[i].Setting, settings[i].Value);
                }
            }

            List<object> prices = consumableRow.ExtractOrDefault<List<object>>("prices");

            // The price array has one ConsumablePriceInfo per row in "prices", in server order.
            ConsumablePriceInfo[] newPrices = new ConsumablePriceInfo[prices.Count];

            for (int i = 0; i < newPrices.Length; i++)
            {
                newPrices[i] = new ConsumablePriceInfo((Dictionary<string, object>)prices[i], consumable.ID);
            }

            consumable.Prices = newPrices;

            List<object> consumableBuffs = consumableRow.ExtractOrDefault<List<object>>("buffs");

            if (consumableBuffs != null)
            {
                List<Buff> buffs = new List<Buff>(consumableBuffs.Count);

                for (int i = 0; i < consumableBuffs.Count;i++)
                {
                    buffs.Add(new Buff((Dictionary<string, object>)consumableBuffs[i]));
                }

                // Buffs is assigned only when the list is non-empty, so an empty server list
                // leaves the consumable's existing Buffs as they were.
                if (buffs.Count > 0)
                {
                    consumable.Buffs = buffs;
                }
            }
            else
            {
                Debug.LogError(string.Format("Consumable '{0}': Buffs from server is null", consumable.Name), this);
            }
        }

        public void ApplyUnit(VehicleHangar unit)
        {
            Dictionary<string, object> unitFromServer = null;

            // Marks the unit as incomplete when no server row exists; when a row is found,
            // IsUnderdone is set again from the "hidden" flag below.
            unit.IsUnderdone = !Units.TryGetValue(unit.ID, out unitFromServer);

            if (unitFromServer == null)
            {
                if (debug)
                {
                    Debug.LogError("Unit " + unit.ID + " is not found!");
                }

                return;
            }

            unit.IsPremium = unitFromServer.ExtractOrDefault("premium", false);

            // A shell limit is set only when its key is present, so missing keys leave the unit's
            // existing limits as they were.
            if (unitFromServer.ContainsKey("maxSilverShells"))
            {
                unit.SetConsumableLimit((int)ConsumableType.AntimissileArmor, unitFromServer.ExtractOrDefault("maxSilverShells", 0));
            }

            if (unitFromServer.ContainsKey("maxGoldShells"))
            {
                unit.SetConsumableLimit((int)ConsumableType.AntimissileChassis, unitFromServer.ExtractOrDefault("maxGoldShells", 0));
            }

            bool hidden = unitFromServer.ExtractOrDefault("hidden", false);

            // For a found unit, a hidden unit is also marked underdone, and a visible one is not.
            unit.IsUnderdone = hidden;

            unit.IsHidden = hidden;

            int tankGroup = unitFromServer.ExtractOrDefault("tankGroup", 0);

            unit.VehicleGroup = (ObscuredInt)tankGroup;

            int blockId = unitFromServer.ExtractOrDefault("blockId", 0);

            unit.Bloc = (TankOwner)blockId;

            List<object> unclockUnits = unitFromServer.ExtractOrDefault<List<object>>("unlockUnits");

            unit.UnlockUnits.Clear();

            // Each unlock id must be boxed as long for the unboxing cast to succeed.
            for (int i = 0; i < unclockUnits.Count; i++)
            {
                unit.UnlockUnits.Add((int)((long)unclockUnits[i]));
            }

            // Prices are applied before modules and settings; the sale price below uses
            // CurrentPrice after this step.
            ApplyUnitPrices(unit, unitFromServer);

            ApplyUnitModules(unit, unitFromServer);

            ApplyUnitSettings(unit, unitFromServer);

            unit.AwardParameters = ExtensionMethods.Instance<IAwards>(StaticType.Awards).GetAwardParametersFromList(unitFromServer.ExtractOrDefault<List<object>>("multipliers"));

            // Units listed in ProfileInfo.doubleExpVehicles get an experience factor of 2, and all
            // others get 1.
            unit.ExpaFactor = !ProfileInfo.doubleExpVehicles.Contains(unit.ID) ? 1 : 2;

            float value;

            if (UnitOffers.TryGetValue(unit.ID, out value))
            {
                unit.SalePercent = value;
                // With a stored discount of 0.25 and a current price of 1000, the sale price
                // becomes 1000 × 0.75 = 750.
                unit.SalePrice = unit.CurrentPrice * (1 - value);
            }
        }

        /// <summary>
        /// Calculate unit characteristics
        /// </summary>
        private void ApplyUnitModules(VehicleHangar unit, Dictionary<string, object> unitFromServer)
        {
            // Obtaining user's ongoing upgrades
            VehicleUpgrades upgrades = null;

            // The profile's status wins when an upgrade record exists; otherwise the server status
            // is used, and a Default status is raised to Examined.
            if (ProfileInfo.vehicleUpgrades.TryGetValue(unit.ID, out upgrades))
            {
                unit.ChangeStatus(upgrades.Status);
            }
            else
            {
                unit.ChangeStatus((Status)unitFromServer.ExtractOrDefault("status", 0));

                if (unit.Status == Status.Default)
                    unit.ChangeStatus(Status.Examined);
            }

            // installed consumables
            unit.ClearBoughtConsumable();

            IConsumableHangar consumableHangar;

            #region Object and Expiration time
            // Owned cosmetics and the installed decal and camouflage come only from the profile,
            // so a unit with no upgrade record gets none.
            if (upgrades != null)
            {
                for (int i = 0; i < upgrades.OwnedCamouflages.Count; i++)
                {
                    PurchasedPattern camouflage = ProfileInfo.vehicleUpgrades[unit.ID].OwnedCamouflages[i];

                    consumableHangar = StaticContainer.MainData.GetConsumableByID(camouflage.id).GetWorkConsumable<IConsumableHangar>();

                    // The second argument is the remaining lifetime, the stored expiry minus the
                    // current timestamp.
                    unit.AddBoughtConsumable(consumableHangar, camouflage.Deathtime - GameData.CurrentTimeStamp);
                }

                for (int i = 0; i < upgrades.OwnedDecals.Count; i++)
                {
                    PurchasedDecal decal = ProfileInfo.vehicleUpgrades[unit.ID].OwnedDecals[i];

                    consumableHangar = StaticContainer.MainData.GetConsumableByID(decal.id).GetWorkConsumable<IConsumableHangar>();

                    unit.AddBoughtConsumable(consumableHangar, decal.Deathtime - GameData.CurrentTimeStamp);
                }

                IConsumableEntity consumableEntity;

                consumableEntity = StaticContainer.MainData.GetConsumableByID(ProfileInfo.vehicleUpgrades[unit.ID].DecalId);

                if (consumableEntity != null)
                {
                    consumableHangar = consumableEntity.GetWorkConsumable<IConsumableHangar>();

                    // The installed decal goes into slot 0 of the call's first argument value 1,
                    // and the camouflage below uses 0.
                    unit.OnInstallConsumable(1, consumableHangar, 1, 1, true);
                }

                consumableEntity = StaticContainer.MainData.GetConsumableByID(ProfileInfo.vehicleUpgrades[unit.ID].CamouflageId);

                if (consumableEntity != null)
                {
                    consumableHangar = consumableEntity.GetWorkConsumable<IConsumableHangar>();

                    unit.OnInstallConsumable(0, consumableHangar, 1, 1, true);
                }
            }
            #endregion

            JsonPrefs jsonPrefs = new JsonPrefs(GameData.vehiclesDataStorage);

            // Only the first entry of "tankModulesInfo" is used, and it holds the module tables
            // shared by every unit.
            Dictionary<string, object> modulesFromServer = jsonPrefs.ValueObjectList("tankModulesInfo", new List<object>()).Select(x => (Dictionary<string, object>)x).ToList()[0];

            // Extracting cost of the upgrade speedup by time (remaining time) from the local storage
            List<object> speedupPriceList = null;
            modulesFromServer.Extract("speedupPrices", ref speedupPriceList);

            // One speedup price per upgrade level, indexed the same way as the level lists in
            // ApplyModule.
            ObscuredFloat[] costTimeRatioList = new ObscuredFloat[speedupPriceList.Count];
            for (int i = 0; i < speedupPriceList.Count; ++i)
                costTimeRatioList[i] = (ObscuredFloat)Convert.ToSingle(speedupPriceList[i]);

            // Extracting time from the local storage
            List<object> timeList = speedupPriceList;
            modulesFromServer.Extract("inventionTime", ref timeList);

            ObscuredFloat[] timeListNew = new ObscuredFloat[timeList.Count];
            // Each stored time is multiplied by 60, so a value of 5 becomes 300.
            for (int i = 0; i < timeList.Count; ++i)
                timeListNew[i] = (ObscuredFloat)(Convert.ToSingle(timeList[i]) * 60.0f);

            // Modules
            Extract(ModuleType.Cannon, unit, unit.Modules, upgrades, timeListNew, costTimeRatioList, modulesFromServer, unitFromServer, "cannon");
            // Each module type reads its own "<key>Info" and "<key>Upgrades" entries in
            // ExtractFromServer.
            Extract(ModuleType.Armor, unit, unit.Modules, upgrades, timeListNew, costTimeRatioList, modulesFromServer, unitFromServer, "armor");
            Extract(ModuleType.Engine, unit, unit.Modules, upgrades, timeListNew, costTimeRatioList, modulesFromServer, unitFromServer, "engine");
            Extract(ModuleType.Tracks, unit, unit.Modules, upgrades, timeListNew, costTimeRatioList, modulesFromServer, unitFromServer, "tracks");
            Extract(ModuleType.Reloader, unit, unit.Modules, upgrades, timeListNew, costTimeRatioList, modulesFromServer, unitFromServer, "reloader");
        }

        private void RewardsDataReceived(CurrencyValue connection)
        {
            // Forwards the reward value unchanged to subscribers as RewardsData.
            Event(Message.ServerDataReceived, ServerDataType.RewardsData, connection);
        }

        private void DailyDataReceived(List<object> dailies)
        {
            IUIDailyBonus[] dailyBonusArray = new IUIDailyBonus[dailies.Count];

            for (int i = 0; i < dailies.Count; i++)
            {
                // Each daily entry must be a dictionary and becomes one DailyBonus, in server
                // order.
                dailyBonusArray[i] = new DailyBonus((Dictionary<string, object>)dailies[i]);
            }

            Event(Message.ServerDataReceived, ServerDataType.BonusesData, dailyBonusArray);
        }

        private void UnitsDataReceived(Dictionary<string, object> summaryData)
        {
            List<object> consumables = null;

            // Without a "consumables" list the whole consumable cache update is skipped, and only
            // an error is logged.
            if (!summaryData.Extract("consumables", ref consumables))
            {
                Debug.LogError(name + " summary data does not contain 'consumables'!", this);

                return;
            }

            ConsumablesReceive(consumables);
        }

        private void ConsumablesReceive(List<object> consumables)
        {
            for (int i = 0; i < consumables.Count; i++)
            {
                Dictionary<string, object> consumableFromServer = (Dictionary<string, object>)consumables[i];

                int consumableID = -1;

                // Entries with no id are skipped, and an id already cached keeps its first row, so
                // a later summary does not replace existing consumables.
                if (!consumableFromServer.Extract("id", ref consumableID))
                {
                    continue;
                }

                if (Consumables.ContainsKey(consumableID))
                {
                    continue;
                }

                Consumables.Add(consumableID, consumableFromServer);
            }
        }

        private void SlotsDataReceived(Dictionary<string, object> unitSlots)
        {
            // Slot data is re-sent as the starting slot count plus one gold price per extra slot,
            // taken from each slot's "price.value".
            int startCount = unitSlots.ExtractOrDefault<int>("startAmount");

            List<object> slots = unitSlots.ExtractOrDefault<List<object>>("slots");

            CurrencyValue[] slotsData = new CurrencyValue[slots.Count];

            for (int i = 0; i < slots.Count; i++)
            {
                Dictionary<string, object> info = (Dictionary<string, object>)slots[i];

                Dictionary<string, object> price = null;

                info.Extract("price", ref price, true);

                int cost = price.ExtractOrDefault<int>("value");

                slotsData[i] = new CurrencyValue(CurrencyType.Gold, cost);
            }

            Event(Message.ServerDataReceived, ServerDataType.Slots, startCount, slotsData);
        }

        /// <summary>
        /// Extract and setup one module
        /// </summary>
        private void Extract(ModuleType type, IUnitHangar unit, VehicleModules modules, VehicleUpgrades upgrades, ObscuredFloat[] timers, ObscuredFloat[] speedupPrices, Dictionary<string, object> modulesFromServer, Dictionary<string, object> unitFromServer, string key)
        {
            int currentLevel = 0;
            double time = -1;
            ModuleType awaited = ModuleType.None;

            if (upgrades != null)
            {
                // Profile levels are one-based: a stored level of 3 selects level index 2, and
                // with no upgrade record the level stays 0.
                currentLevel = upgrades.ModuleLevels[type];

                modules[type].SetLevel(currentLevel - 1);

                awaited = upgrades.awaitedModule;

                // Only the module currently being upgraded gets a remaining time, its ready time
                // minus now; every other module keeps -1.
                if (type == awaited)
                {
                    time = upgrades.moduleReadyTime - GameData.CurrentTimeStamp;
                }
            }

            ExtractFromServer(unit, modules[type], currentLevel, timers, speedupPrices, modulesFromServer, unitFromServer, key, awaited, time);
        }

        /// <summary>
        /// Extract module info
        /// </summary>
        private bool ExtractFromServer(IUnitHangar unit, VehicleModule module, int level, ObscuredFloat[] timers, ObscuredFloat[] speedupPrices, Dictionary<string, object> modulesFromServer, Dictionary<string, object> unitFromServer, string key, ModuleType awated, double time)
        {
            Dictionary<string, object> info = null;
            // Builds keys from the module name, so "cannon" reads "cannonInfo" from the shared
            // tables and "cannonUpgrades" from the unit row.
            modulesFromServer.Extract(key + "Info", ref info);

            // Extract module upgrades from the unit info
            List<object> upgrades = null;
            // Returns false without touching the module when the unit row lacks its upgrade list.
            if (!unitFromServer.Extract(key + "Upgrades", ref upgrades))
            {
                Debug.LogError("Can't extract '" + key + "Upgrades'", this);
                return false;
            }

            return ApplyModule(unit, module, level, timers, speedupPrices, info, upgrades, awated, time);
        }

        /// <summary>
        /// Apply server data to a module
        /// </summary>
        private bool ApplyModule(IUnitHangar unit, VehicleModule module, int level, ObscuredFloat[] timers, ObscuredFloat[] speedupPrices, Dictionary<string, object> info, List<object> upgrades, ModuleType awated, double time)
        {
            List<object> pricesList = null;

            // priceRatio defaults to 1, so module prices stay unscaled when the table does not set
            // it.
            float priceRatio = 1.0f;
            info.Extract("priceRatio", ref priceRatio);
            info.Extract("prices", ref pricesList);
            VehicleParameter primaryParameter = (VehicleParameter)Enum.Parse(typeof(VehicleParameter), (string)info["primaryParameter"]);
            Setting settingName = primaryParameter.GetSettingName();

            // Adjust the module settings
            module.Levels.Clear();

            // Each upgrade row becomes one level, and pricesList, speedupPrices and timers are
            // read at the same index, so each of them needs at least as many entries as upgrades.
            for (int i = 0; i < upgrades.Count; i++)
            {
                // Unit upgrades list for each module from server
                Dictionary<string, object> values = (Dictionary<string, object>)upgrades[i];

                // Extraction of the value of the changed parameter
                float primaryGain = 0;
                values.Extract("primaryGain", ref primaryGain);

                Settings settings = new Settings();
                settings.Add(settingName, new Clamper(0, primaryGain, primaryGain));

                // The scaled price is truncated to int: 333 × 1.5 = 499.5 becomes 499 silver.
                CurrencyValue price = new CurrencyValue(CurrencyType.Silver, (int)((long)pricesList[i] * priceRatio));

                // Extraction of the cost of speedup that upgrade
                CurrencyValue premiumPrice = new CurrencyValue(CurrencyType.Gold, (int)((long)speedupPrices[i]));

                Clamper time2 = new Clamper(timers[i]);

                // All the module parameters are set
                ModuleLevel item = new ModuleLevel(price, premiumPrice, time2, settings);

                // Adding stored for the upgrades level module into the list
                module.Levels.Add(item);
            }

            // Current level
            module.SetLevel(level - 1);

            // Only the module awaiting completion is initialised with the unit id and given its
            // remaining time.
            if (awated == module.Type)
            {
                module.Init(unit.ID);

                module.SetRemainTime(time, unit);
            }

            return module.InProgress;
        }

        public bool ConsumableInVehicle(int unitID, int consumableID, ConsumableSlotType slot)
        {
            VehicleUpgrades vehicleUpgrades = null;

            // Only the camouflage and decal slots are checked; any other slot type, or a unit with
            // no upgrade record, returns false.
            switch (slot)
            {
                case ConsumableSlotType.Camouflages:
                {
                    if (ProfileInfo.vehicleUpgrades.TryGetValue(unitID, out vehicleUpgrades))
                    {
                        for (int i = 0; i < vehicleUpgrades.OwnedCamouflages.Count; i++)
                        {
                            if (consumableID == vehicleUpgrades.OwnedCamouflages[i].id)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }

                case ConsumableSlotType.Decals:
                {
                    if (ProfileInfo.vehicleUpgrades.TryGetValue(unitID, out vehicleUpgrades))
                    {
                        for (int i = 0; i < vehicleUpgrades.OwnedDecals.Count; i++)
                        {
                            if (consumableID == vehicleUpgrades.OwnedDecals[i].id)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
            }

            return false;
        }

        private void Awake()
        {
            // Keeps this object across scene loads, so the registered instance and its caches
            // persist.
            DontDestroyOnLoad(this);

            SaveInstance();
        }

        private void Start()
        {
            // Subscribes in Start, after every Awake has run.
            StaticType.GameData.AddSubscriber(this);

            StaticType.Console.AddSubscriber(this);
        }

        private void OnDestroy()
        {
            // Undoes the Awake and Start registrations so no stale instance or subscriber remains
            // after the object is destroyed.
            DeleteInstance();

            StaticType.Console.RemoveSubscriber(this);

            StaticType.GameData.RemoveSubscriber(this);
        }
    }
}
