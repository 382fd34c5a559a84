/*
 * Store item kinds. Vehicle is zero and so the default value.
 */
namespace RENRELOR
{
    public enum StoreItemType
    {
        Vehicle,
        Consumable,
        Module,
        Tank,
        Unit
    }
}
