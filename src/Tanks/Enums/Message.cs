/*
 * An older name of the game's messages, kept beside RENRELOR.Message, which the code now uses.
 */
namespace Tanks.Enums
{
    public enum Message
    {
        PlatformInitializationFinished
    }
}
