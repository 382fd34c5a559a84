/*
 * Mixer channel names. None is zero, and Master sits among the others at six.
 */
namespace RENRELOR
{
    public enum SoundMixer
    {
        None,
        Speech,
        Effect,
        Ambience,
        Music,
        UI,
        Master,
        Explosion,
        Shots,
        Crash,
        Hits,
        Engine,
        Collisions
    }
}
