/*
 * Battle-side unit contract that adds a vehicle group, a prefab, readiness flags and module
 * application to IUnit, and also sends messages.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace RENRELOR
{
    public interface IUnitBattle : IUnit, ISender
    {
        ObscuredInt VehicleGroup { get; }

        string Prefab { get; }

        bool IsUnderdone { get; }

        bool HasAmmo { get; }

        void ApplyModule(Dictionary<VehicleParameter, ObscuredFloat> _params, ModuleType type, int level, bool positive);

        void SetAutoBuy(ConsumableSlotType slotType, bool val);

        /// <summary>
        /// Uses the same out-parameter shape as the GetAutoBuy methods on IUIUnit and IUnitHangar.
        /// </summary>
        bool GetAutoBuy(ConsumableSlotType slotType, out bool value);
    }
}
