/*
 * Actions a player can request, with None as the zero default.
 */
namespace RENRELOR
{
    public enum PlayerActionRequest
{
    None, 
    AddFriend, 
    RemoveFriend, 
    Ban, 
    BlackList, 
    Stat, 
    JoinClan, 
    RateGame, 
    OurGame
}
}
