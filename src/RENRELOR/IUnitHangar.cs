/*
 * Hangar-side vehicle contract that extends IUnit with combat stats, pricing, status, crew,
 * modules, consumables and persistence, and takes part in messaging as sender and subscriber. Save
 * and Load take a SaveKey, while LoadFromServer takes none. Consumables are installed by slot id,
 * using either a hangar consumable object or its numeric id. Bought consumables are tracked
 * together with their lifetimes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace RENRELOR
{
    public interface IUnitHangar : IUnit, ISender, ISubscriber
    {
        float Damage { get; }

        float SalePercent { get; set; }

        float RocketDamage { get; }

        float RoF { get; }

        float IRCMRoF { get; }

        string Prefab { get; }

        bool IsPremium { get; }

        bool FullModulesUpgrade { get; }

        Currency ConsumeblesCost { get; }

        ObscuredInt VehicleGroup { get; }

        VehicleInfo Info { get; }

        BodykitController BodykitController { get; }

        CurrencyValue CurrentPrice { get; }

        CurrencyValue SellPrice { get; }

        Status Status { get; set; }

        ICrew CrewInfo { get; }

        VehicleModules Modules { get; }

        int ExpectedModuleTime { get; set; }

        /// <summary>
        /// Stores one Clamper for each hangar consumable.
        /// </summary>
        Dictionary<IConsumableHangar, Clamper> ConsumablesLifeTimes { get; }

        Dictionary<StatisticParameter, AwardParameter> AwardsDictionary { get; }

        /// <summary>
        /// Both flags default to false, so UIParameters() with no arguments is valid here.
        /// IUIUnit's version requires baseParameters.
        /// </summary>
        List<IUIParameter> UIParameters(bool baseParameters = false, bool appliedDeltas = false);

        void Init();

        void Save(SaveKey key);

        void Load(SaveKey key);

        void ChangeStatus(Status newStatus);

        bool HasConsumable(int consID);

        int GetConsumableLimit(int slotID);

        void CrewInit(bool reset);

        void CrewLevelUp(bool auto);

        /// <summary>
        /// CrewTraining returns a DataKey, while CrewLevelUp and CrewBoost return nothing.
        /// </summary>
        DataKey CrewTraining(bool auto);

        void CrewBoost();

        float GetMaxParameter(Setting paramName);

        /// <summary>
        /// boosted defaults to false and start defaults to true.
        /// </summary>
        void OnModuleUpgrade(VehicleModule module, bool boosted = false, bool start = true);

        void ApplyModules();

        void Research();

        void Unlock();

        void LoadFromServer();

        void StopAllRoutines();

        void SendCrewInfo();

        void SetAutoBuy(ConsumableSlotType slotType, bool val);

        void SetAutoBuyResponse(ConsumableSlotType slotType, bool val);

        bool GetAutoBuy(ConsumableSlotType slotType, out bool value);

        /// <summary>
        /// The lifetime comes in as a double, while ConsumablesLifeTimes holds a Clamper for each
        /// consumable.
        /// </summary>
        void AddBoughtConsumable(IConsumableHangar cons, double _lifeTime);

        /// <summary>
        /// The two overloads differ only in passing the consumable object or its int id.
        /// recalculate defaults to true in both.
        /// </summary>
        void OnInstallConsumable(int slotID, IConsumableHangar cons, int count, int countBase, bool recalculate = true);

        void OnInstallConsumable(int slotID, int consId, int count, int countBase, bool recalculate = true);

        void ClearBoughtConsumable();

        Status GetConsumableStatus(int consID);

        List<IUIParameter> GetDamageForUI(bool baseParameters, bool appliedDeltas = false);

        /// <summary>
        /// fromStorage defaults to false.
        /// </summary>
        void RemoveConsumable(IConsumableHangar cons, bool fromStorage = false);

        void RefreshParameters();
    }
}
