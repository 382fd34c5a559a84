/*
 * A unit's visual effects: they react to the effect requests of the unit and its weapon.
 */
namespace RENRELOR
{
    public interface IEffectsSettings : ISubscriber
    {
    }
}
