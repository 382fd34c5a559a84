/*
 * One step of the hangar tutorial.
 */
namespace RENRELOR
{
    public interface ITutorialStep
    {
    }
}
