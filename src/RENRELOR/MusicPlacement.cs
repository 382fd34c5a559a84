/*
 * Music placements: map, loading or battle result. None is the default.
 */
namespace RENRELOR
{
    public enum MusicPlacement
    {
        None,
        Map,
        Loading,
        BattleResult
    }
}
