/*
 * Vehicle module kinds. None is zero, and Default is a separate member.
 */
namespace RENRELOR
{
    public enum ModuleType
    {
        None,
        Cannon,
        Reloader,
        Armor,
        Engine,
        Tracks,
        Default
    }
}
