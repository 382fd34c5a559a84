/*
 * Kinds of sound request, with None at zero as the default.
 */
namespace RENRELOR
{
    public enum SoundRequestType
    {
        None,
        UI,
        Simple,
        Continuous
    }
}
