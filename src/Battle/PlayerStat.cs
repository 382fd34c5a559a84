/*
 * One player's figures in the current battle (kills, deaths, damage dealt, shots, hits), kept by
 * BattleStatisticsManager and read by the player list, the score table and Statistics at the end of
 * the battle. Every figure starts at 0, so reading one never fails.
 */
using System.Collections.Generic;
using System.Text;
using RENRELOR;

public class PlayerStat : ISimpleStat
{
    private readonly Dictionary<StatisticParameter, int> stats = new Dictionary<StatisticParameter, int>
    {
        { StatisticParameter.Kills, 0 },
        { StatisticParameter.Deaths, 0 },
        { StatisticParameter.Damage, 0 },
        { StatisticParameter.Shots, 0 },
        { StatisticParameter.Hits, 0 },
    };

    public Dictionary<StatisticParameter, int> Stats
    {
        get { return stats; }
    }

    public void Add(StatisticParameter parameter, int value)
    {
        int current;
        stats.TryGetValue(parameter, out current);
        stats[parameter] = current + value;
    }

    public override string ToString()
    {
        StringBuilder line = new StringBuilder("[PlayerStat]");
        foreach (KeyValuePair<StatisticParameter, int> pair in stats)
        {
            line.Append(' ').Append(pair.Key).Append(": ").Append(pair.Value).Append(';');
        }
        return line.ToString();
    }
}
