/*
 * Receives notices when a unit is aimed at, created on a team, or destroyed. It is also IStatic, a
 * sender and a subscriber.
 */
namespace RENRELOR
{
    public interface IUnitClassIndicators : IStatic, ISender, ISubscriber
    {
        void UnitAimed(IUnitBehaviour aimed);

        void UnitCreated(int playerId, int team, int unitID);

        void UnitDestroyed(int playerID, int unitID);
    }
}
