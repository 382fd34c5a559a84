/*
 * Leaderboard scopes from World to Friends. World is zero.
 */
namespace RENRELOR
{
    public enum RatingArea
    {
        World,
        Country,
        Region,
        Team,
        Friends
    }
}
