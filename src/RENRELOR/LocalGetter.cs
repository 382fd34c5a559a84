/*
 * Reports whether a consumable is installed on a unit by reading a flag from PlayerPrefs once,
 * when constructed.
 */
using UnityEngine;
namespace RENRELOR
{
    public class LocalGetter : IDataGetter
    {
        public LocalGetter(int unitID, int consumableID, ConsumableSlotType slot)
        {
            this.UnitID = unitID;
            this.ConsumableID = consumableID;
            this.Slot = slot;
            // For unit 5 and consumable 12 the key is Unit_5_BoughtConsumablesID_12. Only a stored
            // 1 counts, and a missing key reads as 0. The slot is not part of the key.
            InVehicle = PlayerPrefs.GetInt("Unit_" + unitID + "_BoughtConsumablesID_" + consumableID, 0) == 1;

        }

        public int UnitID { get; private set; }

        public ConsumableSlotType Slot { get; private set; }

        public int ConsumableID { get; private set; }

        public bool InVehicle { get; private set; }

        void Load()
        {
        }

        void Save()
        {
        }
    }
}
