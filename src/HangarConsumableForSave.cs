/*
 * What a unit keeps in its file of installed consumables for each one: which consumable, in which
 * slot, and how many (amount and its base).
 */
using RENRELOR;

public class HangarConsumableForSave
{
    public int id;
    public string name;
    public ConsumableSlotType slotType;
    public int slotID;
    public Clamper amount;
    public Clamper amountBase;

    public HangarConsumableForSave()
    {
    }

    public HangarConsumableForSave(IConsumableHangar consumable)
    {
        id = consumable.ID;
        name = consumable.Name;
        slotType = consumable.SlotType;
        slotID = consumable.SlotID;
        amount = consumable.Amount.Clone();
        amountBase = consumable.AmountBase.Clone();
    }
}
