/*
 * One rank of the player's rank ladder.
 */
namespace RENRELOR
{
    public interface IRank
    {
    }
}
