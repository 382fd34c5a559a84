/*
 * Read-only data that a battle marker needs about a unit: identity and ownership, team and ally
 * flags, class and level, a Percent value, and the world position of the indicator point.
 */
using UnityEngine;

namespace RENRELOR
{
    public interface IUnitIndicator : ISender, IIndicator
    {
        int ViewID { get; }

        bool IsMine { get; }

        string Nick { get; }

        float Percent { get; }

        bool IsMarked { get; }

        bool IsAlly { get; }

        bool IsAvailable { get; }

        bool IsBot { get; }

        int Team { get; }

        UnitClass Class { get; }

        Vector3 IndicatorPointPosition { get; }

        string ModelTank { get; }

        TankData Data { get; }

        int Level { get; }

        int OwnerID { get; }

        Transform Transform { get; }
    }
}
