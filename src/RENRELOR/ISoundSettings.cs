/*
 * A unit's sounds: they react to the effect requests of the unit.
 */
namespace RENRELOR
{
    public interface ISoundSettings : ISubscriber
    {
    }
}
