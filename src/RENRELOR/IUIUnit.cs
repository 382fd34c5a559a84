/*
 * UI-facing view of a vehicle that also acts as a message sender and subscriber. It combines
 * bottom-bar item data with prices, consumables, modules, crew and parameter lists.
 */
using System.Collections.Generic;

namespace RENRELOR
{
    public interface IUIUnit : IUIItemBottom, ISender, ISubscriber, IUIItem
    {
        TankOwner Bloc { get; set; }

        int Level { get; }

        bool IsHidden { get; }

        float TreePos { get; }

        float SalePercent { get; set; }

        List<int> UnlockUnits { get; }

        UnitClass UnitClass { get; }

        ICrew CrewInfo { get; }

        float ExpaFactor { get; set; }

        bool IsDestroyed { get; }

        bool IsUnderdone { get; }

        CurrencyValue CurrentPrice { get; }

        CurrencyValue SellPrice { get; }

        CurrencyValue SalePrice { get; set; }

        IUIConsumable[] Consumables { get; }

        IUIModule[] UIModules { get; }

        bool IsPremium { get; }

        Currency ConsumeblesCost { get; }

        Clamper HP { get; }

        bool HasAmmo { get; }

        bool FullModulesUpgrade { get; }

        /// <summary>
        /// baseParameters has no default here, but appliedDeltas defaults to false. This differs
        /// from IUnitHangar.UIParameters, where both arguments are optional.
        /// </summary>
        List<IUIParameter> UIParameters(bool baseParameters, bool appliedDeltas = false);

        /// <summary>
        /// Looks up a bought consumable by its consumable id.
        /// </summary>
        IConsumable GetBoughtConsumable(int consID);

        Status GetConsumableStatus(int consID);

        void SetAutoBuy(ConsumableSlotType slotType, bool val);

        /// <summary>
        /// The setting comes back through the out value, and the returned bool is separate from it.
        /// </summary>
        bool GetAutoBuy(ConsumableSlotType slotType, out bool value);

        /// <summary>
        /// Takes a slot id, while the methods above take a consumable id.
        /// </summary>
        int GetConsumableLimit(int slotID);
    }
}
