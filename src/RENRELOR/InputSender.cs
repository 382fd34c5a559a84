/*
 * Source of an input, with None as the zero default.
 */
namespace RENRELOR
{
    public enum InputSender
    {
        None,
        UI,
        Manager,
        External,
        Archive
    }
}
