/*
 * The match-making rules: the level of room a player of a vehicle group looks for.
 */
namespace Matchmaking
{
    public static class MatchMaker
    {
        /// <summary>Rooms are matched by the players' vehicle group.</summary>
        public static int GetMatchmakingGroup(int group)
        {
            return group;
        }
    }
}
