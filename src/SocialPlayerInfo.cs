/*
 * Holds a private id and nickname with no accessors, so only its own code could read them.
 */
using Tanks.Lobby.ClientControls;

public class SocialPlayerInfo
{
    private int id;
    private string nickName;
}
