/*
 * Statistic keys. None is -1, Damage through Detection run from 0 to 20, and the unit fields
 * restart at 51, leaving 21 to 50 unnamed.
 */
namespace RENRELOR
{
    public enum StatisticParameter
    {
        None = -1,
        Damage,
        Time,
        Distance,
        Weapon,
        Shots,
        Hits,
        Kills,
        Accuracy,
        Credits,
        Experience,
        Battles,
        Victories,
        Crits,
        Spawns,
        Deaths,
        Capture,
        Defeats,
        Defense,
        MaxDamage,
        AverageDamage,
        Detection,
        /// <summary>
        /// UnitCountry is pinned to 51, so UnitClass, UnitID and UnitLevel become 52, 53 and 54.
        /// </summary>
        UnitCountry = 51,
        UnitClass,
        UnitID,
        UnitLevel
    }
}
