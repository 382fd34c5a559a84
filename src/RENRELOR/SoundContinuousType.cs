/*
 * Kinds of continuous sound, with None as the zero default.
 */
namespace RENRELOR
{
    public enum SoundContinuousType
    {
        None,
        Movement,
        Turn
    }
}
