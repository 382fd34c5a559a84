/*
 * A decal that can be put on a unit: a consumable of the decal slot.
 */
namespace RENRELOR
{
    public interface IDecal : IConsumable
    {
    }
}
