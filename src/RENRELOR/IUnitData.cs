/*
 * Pairs a player's id, nick, team and level with that player's battle unit.
 */
namespace RENRELOR
{
    public interface IUnitData
    {
        int ID { get; }

        string Nick { get; }

        IUnitBattle UnitBattle { get; }

        int Team { get; }

        int PlayerLevel { get; }
    }
}
