/*
 * Anything that implements this is triggered through the parameterless Use.
 */
namespace RENRELOR
{
    public interface IUseConsumable
    {
        void Use();
    }
}
