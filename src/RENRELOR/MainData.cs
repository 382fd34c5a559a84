/*
 * Holds game-wide hangar data: vehicles and consumables loaded from Resources, the consumable slot
 * layout set in the inspector, and derived lists the UI reads. One instance survives scene loads
 * and registers itself in StaticContainer in Awake, where it also builds the slot tables that
 * every slot lookup below reads. Vehicles and consumables load lazily on first access, and most
 * queries are linear scans over those arrays. Reaction takes messages from other systems, and
 * Event passes answers on to its own subscribers, which Start sets to UI and DataHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class MainData : MonoBehaviour, IMainData, IStatic, ISender, ISubscriber
    {
        #region IEntity

        /// <summary>
        /// Created on first read of Subscribers.
        /// </summary>
        private List<ISubscriber> subscribers;

        public string Description
        {
            get
            {
                return "[MainData] " + name;
            }
            set
            {
                name = value;
            }
        }

        #endregion

        #region ISender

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

        /// <summary>
        /// Duplicates are ignored.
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
            // Count is re-read on each pass, so subscribers added during dispatch are called too.
            for (int ndx = 0; ndx < Subscribers.Count; ndx++)
            {
                Subscribers[ndx].Reaction(message, _parameters);
            }
        }

        #endregion

        #region ISubscriber

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ServerDataReceived:
                    // Each value is read with ExtensionMethods.Get at index 0; only the requested
                    // type differs between reads.
                    switch (ExtensionMethods.Get<ServerDataType>(parameters, 0))
                    {
                        case ServerDataType.Slots:
                            // Server slot data replaces the inspector defaults for starting hangar
                            // slots and slot prices.
                            StartHangarSlots = ExtensionMethods.Get<int>(parameters, 0);
                            HangarSlotPrices = ExtensionMethods.Get<CurrencyValue[]>(parameters, 0);
                            break;
                        case ServerDataType.RewardsData:
                            RewardConnectSocialNet = ExtensionMethods.Get<CurrencyValue>(parameters, 0);
                            RewardJoinToClan = null;
                            break;
                    }
                    break;

                case Message.DataResponse:
                    // Crew results count only when they come from the server, carry CrewBoost or
                    // CrewTrain and report success; the change goes to the unit the
                    // ModelsDispatcher has selected, and then the UI is told to refresh crew data.
                    if (ExtensionMethods.Get<DataType>(parameters, 0) == DataType.Server)
                    {
                        DataKey key = ExtensionMethods.Get<DataKey>(parameters, 0);
                        if (key == DataKey.CrewBoost || key == DataKey.CrewTrain)
                        {
                            bool success = ExtensionMethods.Get<bool>(parameters, 0);
                            if (success)
                            {
                                int selectedUnit = StaticContainer.Get<IModelsDispatcher>(StaticType.ModelsDispatcher).SelectedUnit;
                                IUnitHangar unit = GetUnitHangar(selectedUnit);
                                switch (key)
                                {
                                    case DataKey.CrewTrain:
                                        unit.CrewLevelUp(false);
                                        break;
                                    case DataKey.CrewBoost:
                                        unit.CrewBoost();
                                        break;
                                }
                                Event(Message.DataResponse, DataType.UI, DataKey.Crew);
                            }
                        }
                    }
                    break;

                case Message.DataRequest:
                    // Answers UI requests: Crew is sent without data, Consumables with the visible
                    // list from UIConsumables; other keys get no reply.
                    if (ExtensionMethods.Get<DataType>(parameters, 0) == DataType.UI)
                    {
                        switch (ExtensionMethods.Get<DataKey>(parameters, 0))
                        {
                            case DataKey.Crew:
                                Event(Message.DataResponse, DataType.UI, DataKey.Crew);
                                break;
                            case DataKey.Consumables:
                                Event(Message.DataResponse, DataType.UI, DataKey.Consumables, UIConsumables);
                                break;
                        }
                    }
                    break;

                case Message.UnitHangarSelected:
                    {
                        int unitId = ExtensionMethods.Get<int>(parameters, 0);
                        // A negative ID means the ModelsDispatcher selection; the result replaces
                        // the cache behind SelectedHangarUnit and is null when GetUnitHangar finds
                        // nothing.
                        if (unitId < 0)
                        {
                            unitId = StaticContainer.Get<IModelsDispatcher>(StaticType.ModelsDispatcher).SelectedUnit;
                        }
                        currentUnitSelected = StaticContainer.MainData.GetUnitHangar(unitId);
                        break;
                    }

                case Message.QuitToHangar:
                case Message.PrepareToEndBattle:
                    // Leaving battle and the end of battle both reset the destroyed flag on owned
                    // units.
                    OnReturnFromBattle();
                    break;

                case Message.StoreCallBack:
                    {
                        StoreItemType itemType = ExtensionMethods.Get<StoreItemType>(parameters, 0);
                        // Reacts only to a successful purchase of a unit.
                        if (itemType == StoreItemType.Unit && ExtensionMethods.Get<StoreActionType>(parameters, 0) == StoreActionType.SuccessBuy)
                        {
                            MyUnits.Add(GetUnitHangar(ExtensionMethods.Get<int>(parameters, 0)));
                        }
                        break;
                    }
            }
        }

        #endregion

        #region IStatic

        public bool IsEmpty
        {
            get
            {
                // Always reports a filled instance.
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.MainData;
            }
        }

        public void SaveInstance()
        {
            // Registers this object under StaticType.MainData; methods below that go through
            // StaticContainer.MainData depend on this.
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            // Clears the StaticContainer entry; OnDestroy calls this.
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        [Header("Какие параметры отображать в UI")]
        [SerializeField] private List<Setting> displayingParameters = new List<Setting>();
        [Header("Какие параметры отображать в UI Экипажа")]
        [SerializeField] private List<Setting> crewDisplayingParameters = new List<Setting>();
        [Header("Соотношение типа слота расходки с ID")]
        [SerializeField] private ConsumableSlotTypeIDs[] consumableIDsBySlotTypes = new ConsumableSlotTypeIDs[0];

        private IShellItemHolder shellItems;

        [SpaceAttribute]
        private IConsumableEntity[] consumables;
        /// <summary>
        /// Starts empty rather than null so that LoadUnits' length check triggers the first load.
        /// </summary>
        private VehicleHangar[] units = new VehicleHangar[] { };
        /// <summary>
        /// Slot type to a table of position within that type to slot ID; only FormationSlotById
        /// fills it, so lookups that read it throw before Awake has run.
        /// </summary>
        private Dictionary<ConsumableSlotType, Dictionary<int, int>> consumableSlotsByID;
        /// <summary>
        /// Reverse table from slot ID to its position within its type; a slot ID listed under two
        /// types makes AddSlotDataDict throw on Add.
        /// </summary>
        private Dictionary<int, int> consumableSlotIDNumber = new Dictionary<int, int>();

        private Dictionary<int, List<IConsumableEntity>> consumablesBySlotType;

        /// <summary>
        /// Cache behind SelectedHangarUnit, replaced on UnitHangarSelected.
        /// </summary>
        private IUnitHangar currentUnitSelected;

        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt startHangarSlots = 3;
        [Header("Цены на ангарные места")]
        [SerializeField]
        private CurrencyValue[] hangarSlotPrices = new CurrencyValue[0];
        private List<int> consumableSlotsCount;
        private List<ConsumableSlotType> consumableTypes;
        private Dictionary<int, UnitBattleResult> usingUnitsResults = new Dictionary<int, UnitBattleResult>();


        private Dictionary<int, List<IConsumableEntity>> ConsumablesBySlotType
        {
            get
            {
                // Groups Consumables by the int value of their SlotType, built once on first read;
                // each list keeps the order of Consumables.
                if (consumablesBySlotType == null)
                {
                    consumablesBySlotType = new Dictionary<int, List<IConsumableEntity>>();
                    for (int ndx = 0; ndx < Consumables.Length; ndx++)
                    {
                        IConsumableEntity consumable = Consumables[ndx];
                        List<IConsumableEntity> buffer = null;
                        if (!consumablesBySlotType.TryGetValue((int)consumable.SlotType, out buffer))
                        {
                            buffer = new List<IConsumableEntity>();
                            consumablesBySlotType[(int)consumable.SlotType] = buffer;
                        }
                        buffer.Add(consumable);
                    }
                }
                return consumablesBySlotType;
            }
        }

        public List<int> MaxLevelUnitID
        {
            get
            {
                // IDs of owned units whose VehicleGroup equals the highest group from Group; with
                // owned groups 1, 3 and 3 it returns the two group-3 IDs, and it is empty when
                // nothing is owned.
                List<int> IDs = new List<int>();
                int group = Group;
                for (int i = 0; i < MyUnits.Count; i++)
                {
                    if (MyUnits[i].VehicleGroup == (VehicleGroup)group )
                    {
                        IDs.Add(MyUnits[i].ID);
                    }
                }
                return IDs;
            }
        }

        public int Group
        {
            get
            {
                // Highest VehicleGroup among owned units as an int, or 0 when none are owned.
                int group = 0;
                for (int ndx = 0; ndx < MyUnits.Count; ndx++)
                {
                    IUnitHangar unit = MyUnits[ndx];
                    if ((int)unit.VehicleGroup > group)
                    {
                        group = (int)unit.VehicleGroup;
                    }
                }
                return group;
            }
        }

        public CurrencyValue RewardConnectSocialNet { get; set; }

        public CurrencyValue RewardJoinToClan { get; set; }

        public IUIRanksInfo RanksInfo
        {
            get
            {
                // Builds 35 ranks anew on every read, rank i earning i times each level-up
                // coefficient, with daily rewards at 12% of the silver and 18% of the gold amount:
                // with a silver coefficient of 1000, rank 3 gets 3000 and 360 daily. Sprite names
                // count from 1, so rank 0 shows Chevron_1.
                var items = new IUIRankInfo[35];
                for (var i = 0; i < items.Length; i++)
                {
                    var reward = new[]
                    {
                        new CurrencyValue(CurrencyType.Silver, (double)(i * (int)GameData.levelUpAwardCoefficientSilver)),
                        new CurrencyValue(CurrencyType.Gold, (double)(i * (float)GameData.levelUpAwardCoefficientGold))
                    };
                    var dailyReward = new[]
                    {
                        new CurrencyValue(CurrencyType.Silver,
                            (double)(i * (int)GameData.levelUpAwardCoefficientSilver * 0.12f)),
                        new CurrencyValue(CurrencyType.Gold,
                            (double)(i * (float)GameData.levelUpAwardCoefficientGold * 0.18f))
                    };
                    items[i] = new RankInfo(i, "UI_NameRank_" + i, ARGUETools.LoadSprite("Chevron_" + (i + 1), true), reward, dailyReward);
                }
                return new RanksInfo(items);
            }
        }

        public IUIDailyAwards Rewards
        {
            get
            {
                // Looks up the IRewards component on this same GameObject on every read.
                return GetComponent<IRewards>().DailyRewards;
            }
        }

        public IUnitHangar SelectedHangarUnit
        {
            get
            {
                // On first read picks the owned unit whose ID matches
                // ProfileInfo.selectedVehicleId, else the first owned unit, else null; a null
                // result is tried again on the next read.
                if (currentUnitSelected == null)
                {
                    currentUnitSelected = MyUnits.Count > 0 ? MyUnits[0] : null;
                    currentUnitSelected = MyUnits.Find(x => x.ID == ProfileInfo.selectedVehicleId) ?? currentUnitSelected;
                }
                return currentUnitSelected;
            }
        }

        public int StartHangarSlots
        {
            get { return startHangarSlots; }
            private set { startHangarSlots = value; }
        }

        public CurrencyValue[] HangarSlotPrices
        {
            get { return hangarSlotPrices; }
            private set { hangarSlotPrices = value; }
        }

        /// <summary>
        /// HangarUnits and BattleUnits hand out the same cached array, so a change made through one
        /// view shows in the other.
        /// </summary>
        public IUnitHangar[] HangarUnits
        {
            get
            {
                LoadUnits();
                return units;
            }
        }

        public IUnitBattle[] BattleUnits
        {
            get
            {
                LoadUnits();
                return units;
            }
        }

        public List<IUIUnit> VehicleItems
        {
            get
            {
                LoadUnits();
                // A new list on each read, over the same unit objects.
                return new List<IUIUnit>(units);
            }
        }

        public List<IUnitHangar> MyUnits
        {
            get
            {
                // Rebuilt on every read from units whose Status is Bought, so adding to or
                // removing from the returned list changes nothing here, and loops that read
                // MyUnits on each pass rebuild it each time.
                LoadUnits();
                List<IUnitHangar> units = new List<IUnitHangar>();
                for (int ndx = 0; ndx < this.units.Length; ndx++)
                {
                    if (this.units[ndx].Status == Status.Bought)
                    {
                        units.Add(this.units[ndx]);
                    }
                }
                return units;
            }
        }

        public IConsumableEntity[] Consumables
        {
            get
            {
                LoadConsumables();
                return consumables;
            }
        }

        public List<IUIConsumable> UIConsumables
        {
            get
            {
                // Skips hidden consumables; each one kept must also implement IUIConsumable or the
                // cast throws InvalidCastException.
                List<IUIConsumable> uiConsumables = new List<IUIConsumable>();
                IConsumableEntity cons = null;
                for (int i = 0; i < Consumables.Length; i++)
                {
                    cons = Consumables[i];
                    if (cons.IsHidden)
                    {
                        continue;
                    }
                    uiConsumables.Add((IUIConsumable)cons);
                }
                return uiConsumables;
            }
        }

        public List<Setting> DisplayingParameters
        {
            get
            {
                return displayingParameters;
            }
        }

        public List<Setting> CrewDisplayingParameters
        {
            get
            {
                return crewDisplayingParameters;
            }
        }

        public List<ConsumableSlotType> ConsumableTypes
        {
            get
            {
                if (consumableTypes == null)
                {
                    // Fixed order of five slot types; Provisions is not among them, though
                    // ConsumableSlotsCount may include it.
                    consumableTypes = new List<ConsumableSlotType>() { ConsumableSlotType.Camouflages, ConsumableSlotType.Decals, ConsumableSlotType.Consumables, ConsumableSlotType.Ammunition, ConsumableSlotType.Equipment };
                }
                return consumableTypes;
            }
        }

        public List<int> ConsumableSlotsCount
        {
            get
            {
                // Built once from the slot tables, so FormationSlotById must have run; Provisions
                // gets an entry only when it has slots. With 1, 2, 3, 0, 4 and 5 slots for
                // Camouflages, Decals, Consumables, Provisions, Ammunition and Equipment, the list
                // is 1, 2, 3, 4, 5.
                if (consumableSlotsCount == null)
                {
                    consumableSlotsCount = new List<int>();
                    consumableSlotsCount.Add(GetSlotsCount(ConsumableSlotType.Camouflages));
                    consumableSlotsCount.Add(GetSlotsCount(ConsumableSlotType.Decals));
                    consumableSlotsCount.Add(GetSlotsCount(ConsumableSlotType.Consumables));
                    if (GetSlotsCount(ConsumableSlotType.Provisions) > 0)
                    {
                        consumableSlotsCount.Add(GetSlotsCount(ConsumableSlotType.Provisions));
                    }
                    consumableSlotsCount.Add(GetSlotsCount(ConsumableSlotType.Ammunition));
                    consumableSlotsCount.Add(GetSlotsCount(ConsumableSlotType.Equipment));
                }
                return consumableSlotsCount;
            }
        }

        public ConsumableSlotType GetConsumableSlotTypeByID(int slotID)
        {
            // The first inspector entry whose ID list contains slotID wins; None when no entry has
            // it.
            for (int ndx = 0; ndx < consumableIDsBySlotTypes.Length; ndx++)
            {
                if (consumableIDsBySlotTypes[ndx].IDs.Contains(slotID))
                {
                    return consumableIDsBySlotTypes[ndx].type;
                }
            }
            return ConsumableSlotType.None;
        }

        public int GetSlotByType(ConsumableSlotType type, int ndx = 0)
        {
            // Returns the ndx-th slot ID of the first entry with that type, or -1 when no entry
            // has the type; an ndx past the end of its list throws ArgumentOutOfRangeException.
            for (int i = 0; i < consumableIDsBySlotTypes.Length; i++)
            {
                if (consumableIDsBySlotTypes[i].type == type)
                {
                    return consumableIDsBySlotTypes[i].IDs[ndx];
                }
            }
            return -1;
        }

        public void FormationSlotById()
        {
            // Gives each inspector ID its list position as slot number, so IDs 10 and 11 under
            // Decals become 0 to 10 and 1 to 11. One buffer is cleared and reused per entry, which
            // works because AddSlotDataDict copies it; two entries with the same type make Add
            // throw ArgumentException.
            consumableSlotsByID = new Dictionary<ConsumableSlotType, Dictionary<int, int>>();
            Dictionary<int, int> buffer = new Dictionary<int, int>();
            for (int i = 0; i < consumableIDsBySlotTypes.Length; i++)
            {
                buffer.Clear();
                for (int j = 0; j < consumableIDsBySlotTypes[i].IDs.Count; j++)
                {
                    buffer.Add(j, consumableIDsBySlotTypes[i].IDs[j]);
                }
                AddSlotDataDict(consumableIDsBySlotTypes[i].type, buffer);
            }
        }

        public IShellItemHolder LoadShellItemHolder()
        {
            // Loads from Resources on every call; Resources.Load returns null when nothing is at
            // that path.
            ShellItemHolder shellItems = Resources.Load<ShellItemHolder>("Consumables/ActiveShellItemsDatabase");
            Debug.Log("shell items load from MainData");
            return shellItems;
        }

        private void LoadUnits()
        {
            // Loads only while the array is empty, so with no assets at the path it tries again on
            // each access.
            if (this.units != null && this.units.Length > 0)
            {
                return;
            }

            VehicleHangar[] _units = Resources.LoadAll<VehicleHangar>("Entities/HangarVehicles/Tanks");
            List<VehicleHangar> units = new List<VehicleHangar>();
            VehicleHangar buffer = null;

            for (int i = 0; i < _units.Length; i++)
            {
                buffer = _units[i];
                // Each loaded vehicle is initialised and marked not destroyed before it is handed
                // out.
                buffer.Init();
                buffer.IsDestroyed = false;
                units.Add(buffer);
            }

            this.units = units.ToArray();
        }

        private void LoadConsumables()
        {
            // Loads once: Resources.LoadAll returns an array even when nothing is found, so the
            // null check stops repeat loads.
            if (consumables != null)
            {
                return;
            }

            consumables = Resources.LoadAll<ConsumableEntity>("Entities/Consumables");
            for (int i = 0; i < consumables.Length; i++)
            {
                consumables[i].Load();
            }
        }

        public ConsumableSlotType GetSlotTypeById(int id)
        {
            // Finds the type whose table holds this slot ID; None when no type does.
            foreach (var outDic in consumableSlotsByID)
            {
                foreach (var inDic in outDic.Value)
                {
                    if (inDic.Value == id)
                    {
                        return outDic.Key;
                    }
                }
            }
            return ConsumableSlotType.None;
        }

        public int GetSlotsCount(ConsumableSlotType type)
        {
            // Number of slots set up for the type, 0 when it has none.
            foreach (var outerDic in consumableSlotsByID)
            {
                if (outerDic.Key == type)
                {
                    return outerDic.Value.Count;
                }
            }
            return 0;
        }

        public void AddSlotDataDict(ConsumableSlotType typeSlot, Dictionary<int, int> dic)
        {
            // Copies dic so the caller may reuse it, then records each slot ID's position in
            // consumableSlotIDNumber.
            Dictionary<int, int> buff = new Dictionary<int, int>();
            foreach (var data in dic)
                buff.Add(data.Key, data.Value);
            consumableSlotsByID.Add(typeSlot, buff);
            foreach (var data in buff)
                consumableSlotIDNumber.Add(data.Value, data.Key);
        }

        public Dictionary<int, int> GetSlotsByID(ConsumableSlotType typeSlot)
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();
            // TryGetValue sets dic to null when the type is missing, so callers get null rather
            // than an empty table.
            consumableSlotsByID.TryGetValue(typeSlot, out dic);
            return dic;
        }

        public IDecal GetDecalByID(int id)
        {
            // Returns the first consumable with the Decals slot type and this ID, or null;
            // GetCamouflageByID does the same for Camouflages.
            for (int ndx = 0; ndx < Consumables.Length; ndx++)
            {
                if (Consumables[ndx].SlotType == ConsumableSlotType.Decals && Consumables[ndx].ID == id)
                {
                    return (IDecal)Consumables[ndx];
                }
            }
            return null;
        }

        public ICamouflage GetCamouflageByID(int id)
        {
            for (int ndx = 0; ndx < Consumables.Length; ndx++)
            {
                if (Consumables[ndx].SlotType == ConsumableSlotType.Camouflages && Consumables[ndx].ID == id)
                {
                    return (ICamouflage)Consumables[ndx];
                }
            }
            return null;
        }

        public IConsumableEntity GetConsumableByID(int id)
        {
            // Scans the instance registered in StaticContainer rather than this one, so
            // SaveInstance must have run.
            for (int i = 0; i < StaticContainer.MainData.Consumables.Length; i++)
                if (StaticContainer.MainData.Consumables[i].ID == id)
                {
                    return StaticContainer.MainData.Consumables[i];
                }
            return null;
        }

        public List<IConsumableEntity> GetConsumablesByUnit(int id, ConsumableSlotType slotType = ConsumableSlotType.None)
        {
            List<IConsumableEntity> consumables = new List<IConsumableEntity>();
            for (int i = 0; i < StaticContainer.MainData.Consumables.Length; i++)
            {
                IConsumableEntity cons = StaticContainer.MainData.Consumables[i];
                // A consumable with an empty Units list fits every vehicle, and slotType None
                // accepts every type; an empty result is logged as an error but still returned.
                if (cons.Units.Contains(id) || cons.Units.Count == 0)
                {
                    if (cons.SlotType == slotType || slotType == ConsumableSlotType.None)
                        consumables.Add(cons);
                }
            }
            if (consumables.Count == 0)
            {
                Debug.LogError("Для техники с ID " + id + " нет доступных расходок! О_о (Скоро допилю)");
            }
            return consumables;
        }

        public List<IConsumableEntity> GetConsumablesBySlotType(ConsumableSlotType type, bool withHidden = false)
        {
            List<IConsumableEntity> result = null;
            // A missing type logs and returns null; with withHidden the cached list itself comes
            // back, so changes to it alter later results, while the default returns a filtered
            // copy.
            if (!ConsumablesBySlotType.TryGetValue((int)type, out result))
            {
                Debug.LogErrorFormat("Consumables for slot '{0}' is not found!", type);
            }
            return result == null || withHidden ? result : result.FindAll(c => !c.IsHidden);
        }

        public int GetNumberBySloId(int slotID)
        {
            int numberSlot = -1;
            // Position of the slot within its type, or -1 for an unknown slot ID.
            return consumableSlotIDNumber.TryGetValue(slotID, out numberSlot) ? numberSlot : -1;
        }

        public int GetSlotIDByNumber(ConsumableSlotType typeSlot, int numberSlot)
        {
            int idSlot = -1;
            Dictionary<int, int> buffer = new Dictionary<int, int>();
            // Returns -1 when either the type or the position is unknown.
            if (!consumableSlotsByID.TryGetValue(typeSlot, out buffer) || !buffer.TryGetValue(numberSlot, out idSlot))
            {
                return -1;
            }
            return idSlot;
        }

        public int GetSlotIDByCommonNumber(int numberSlot)
        {
            // Counts slots across all types in the dictionary's enumeration order; Value[i] reads
            // by key, which works because FormationSlotById keys each type's slots from 0. With
            // Camouflages holding 2 slots and Decals 3, in that order, number 3 gives the second
            // Decals slot ID, and a number past the last slot gives -1.
            int commonIndex = 0;
            foreach (var outerDic in consumableSlotsByID)
            {
                for (int i = 0; i < outerDic.Value.Count; i++)
                {
                    if (commonIndex == numberSlot)
                    {
                        return outerDic.Value[i];
                    }
                    commonIndex++;
                }
            }
            return -1;
        }

        public ConsumableSlotType GetSlotTypeByNumber(int numberSlot)
        {
            // Same walk as GetSlotIDByCommonNumber, returning the type instead; None past the last
            // slot.
            int commonIndex = 0;
            foreach (var outerDic in consumableSlotsByID)
            {
                for (int i = 0; i < outerDic.Value.Count; i++)
                {
                    if (commonIndex == numberSlot)
                    {
                        return outerDic.Key;
                    }
                    commonIndex++;
                }
            }
            return ConsumableSlotType.None;
        }

        public void OnReturnFromBattle()
        {
            for (int ndx = 0; ndx < MyUnits.Count; ndx++)
            {
                // Clears IsDestroyed on each owned unit.
                MyUnits[ndx].IsDestroyed = false;
            }
        }

        public void BeforeHangarEnter()
        {
            ColoredDebug.Log(name + " BeforeHangarEnter!", this, Color.green);
            // StartCoroutine needs this GameObject to be active.
            StartCoroutine(HangarRequest());
        }

        private IEnumerator HangarRequest()
        {
            // Checks once per frame until the profile is initialised, then asks for the hangar
            // layout.
            while (!StaticContainer.Profile.Inited)
            {
                yield return null;
            }
            Event(Message.LayoutRequest, ARPage.Hangar);
        }

        public IUnitHangar GetUnitHangar(int id)
        {
            // Linear search by ID; logs an error and returns null when no unit matches, and
            // GetUnitBattle does the same.
            for (int ndx = 0; ndx < HangarUnits.Length; ndx++)
            {
                if (HangarUnits[ndx].ID == id)
                {
                    return HangarUnits[ndx];
                }
            }
            Debug.LogError("Техника с ID " + id + " не найдена в MainData!");
            return null;
        }

        public IUnitBattle GetUnitBattle(int id)
        {
            LoadUnits();
            for (int ndx = 0; ndx < units.Length; ndx++)
            {
                if (units[ndx].ID == id)
                {
                    return units[ndx];
                }
            }
            Debug.LogError("Техника с ID " + id + " не найдена в MainData!");
            return null;
        }

        public List<IUIUnit> GetUnitsByCountry(int country)
        {
            List<IUIUnit> result = new List<IUIUnit>();
            for (int ndx = 0; ndx < VehicleItems.Count; ndx++)
            {
                IUIUnit unit = VehicleItems[ndx];
                // Compares the unit's Bloc as an int with country; VehicleItems builds a new list
                // on each read, including the reads inside this loop.
                if ((int)unit.Bloc == country)
                {
                    result.Add(unit);
                }
            }
            return result;
        }

        private void Awake()
        {
            // Keeps this object across scene loads and registers it before the slot tables that
            // the lookups read are built.
            DontDestroyOnLoad(this);
            SaveInstance();
            FormationSlotById();
        }

        private void Start()
        {
            // Subscribes to seven static senders and makes UI and DataHandler listeners of this
            // object's own events.
            ExtensionMethods.AddSubscriber(StaticType.Profile, this);
            ExtensionMethods.AddSubscriber(StaticType.DataHandler, this);
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
            ExtensionMethods.AddSubscriber(StaticType.Store, this);
            ExtensionMethods.AddSubscriber(StaticType.Statistics, this);
            ExtensionMethods.AddSubscriber(StaticType.SceneManager, this);
            ExtensionMethods.AddSubscriber(StaticType.DataContainer, this);
            AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
            AddSubscriber(ExtensionMethods.Instance(StaticType.DataHandler));
        }

        private void OnDestroy()
        {
            // Unregisters from StaticContainer and the same seven senders; its own subscriber list
            // is left as it is.
            DeleteInstance();
            ExtensionMethods.RemoveSubscriber(StaticType.Profile, this);
            ExtensionMethods.RemoveSubscriber(StaticType.DataHandler, this);
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);
            ExtensionMethods.RemoveSubscriber(StaticType.Store, this);
            ExtensionMethods.RemoveSubscriber(StaticType.SceneManager, this);
            ExtensionMethods.RemoveSubscriber(StaticType.DataContainer, this);
            ExtensionMethods.RemoveSubscriber(StaticType.Statistics, this);
        }
    }


    /// <summary>
    /// Inspector row holding a slot type and its slot IDs, where an ID's index in the list becomes
    /// its slot number.
    /// </summary>
    [Serializable]
    public class ConsumableSlotTypeIDs
    {
        public ConsumableSlotType type;
        public List<int> IDs = new List<int>();
    }
}
