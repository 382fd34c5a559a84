/*
 * Contract for an avatar entry: its index, its uid string and its SocialPlatform.
 */
namespace SocialNetworks.Avatars
{
    public interface IAvatarRecord
    {
        int Index { get; }
        string Uid { get; }
        SocialPlatform Platform { get; }
    }
}
