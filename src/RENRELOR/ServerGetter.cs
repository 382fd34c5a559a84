/*
 * Reports whether a consumable is installed on a unit by asking the registered IDataContainer
 * once, at construction.
 */
namespace RENRELOR
{
    public class ServerGetter : IDataGetter
    {
        public ServerGetter(int unitID, int consumableID, ConsumableSlotType slot)
        {
            this.UnitID = unitID;
            this.ConsumableID = consumableID;
            this.Slot = slot;
            InVehicle = ExtensionMethods.Instance<IDataContainer>(StaticType.DataContainer).ConsumableInVehicle(unitID, consumableID, Slot);
        }

        /// <summary>
        /// UnitID and ConsumableID can be reassigned, but InVehicle keeps the answer computed in
        /// the constructor.
        /// </summary>
        public int UnitID { get; set; }

        public int ConsumableID { get; set; }
        
        public bool InVehicle { get; private set; }

        public ConsumableSlotType Slot { get; private set; }
    }  
}
