/*
 * The per-player figures of the current battle, one PlayerStat for each player id, and the reset
 * that starts a new battle from nothing (figures and team scores). The battle controller shows
 * these figures as its GameStat; shots, hits, damage, kills and deaths are added as they happen.
 */
using System.Collections.Generic;
using RENRELOR;

public static class BattleStatisticsManager
{
    private static Dictionary<int, PlayerStat> players = new Dictionary<int, PlayerStat>();

    public static Dictionary<int, PlayerStat> Players
    {
        get { return players; }
        set { players = value ?? new Dictionary<int, PlayerStat>(); }
    }

    /// <summary>The player's figures, created empty on first use.</summary>
    public static PlayerStat Get(int playerId)
    {
        PlayerStat stat;
        if (!players.TryGetValue(playerId, out stat))
        {
            stat = new PlayerStat();
            players.Add(playerId, stat);
        }
        return stat;
    }

    public static void Add(int playerId, StatisticParameter parameter, int value)
    {
        Get(playerId).Add(parameter, value);
    }

    public static void ResetBattleStats()
    {
        players = new Dictionary<int, PlayerStat>();
        ScoreCounter.Reset();
    }
}
