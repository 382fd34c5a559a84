/*
 * Three-state flag. None, the default, is a separate value from False.
 */
namespace RENRELOR
{
    public enum InitializedSocialService
    {
        None,
        False,
        True
    }
}
