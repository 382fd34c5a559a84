/*
 * Read-only source for a player statistics panel. It combines identity and rank fields, with rank
 * given both as a number and as RankStr, an experience Clamper, two separate lists of stat items,
 * and flags that describe the player's relation to the viewer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public interface IUIStatistics
    {
        string Name { get; }

        Sprite Sprite { get; }

        int Rating { get; }

        int Rank { get; }

        int Time { get; }

        Clamper Exp { get; }

        string RankStr { get; }

        List<IUIStatItem> StatisticItemsTop { get; }

        List<IUIStatItem> StatisticItemsLines { get; }

        int Chevron { get; }

        bool Me { get; }

        bool IsOnline { get; }

        bool IsFriend { get; }
    }
}
