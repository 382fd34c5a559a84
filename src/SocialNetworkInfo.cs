/*
 * What the game knows of the social network a player signed in with.
 */
public class SocialNetworkInfo
{
    public SocialPlatform Platform { get; set; }
}
