/*
 * Something of the game that has a description and takes part in a battle.
 */
namespace RENRELOR
{
    public interface IEntity
    {
    }
}
