/*
 * The in-game console (StaticType.Console): a service that sends cheats to its subscribers.
 */
namespace RENRELOR
{
    public interface IConsole : IStatic
    {
    }
}
