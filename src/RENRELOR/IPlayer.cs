/*
 * A player taking part in a battle.
 */
namespace RENRELOR
{
    public interface IPlayer
    {
    }
}
