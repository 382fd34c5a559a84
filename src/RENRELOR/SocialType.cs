/*
 * None is -1, so the first listed service takes the value zero.
 */
namespace RENRELOR
{
    public enum SocialType
    {
        None = -1,
        Facebook,
        VK,
        Mail,
        OK
    }
}
