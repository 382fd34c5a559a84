/*
 * The service that finds a battle for the player (StaticType.MatchMaker).
 */
namespace RENRELOR
{
    public interface IMatchMaker : IStatic
    {
    }
}
