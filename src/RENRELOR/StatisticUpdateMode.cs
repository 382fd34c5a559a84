/*
 * Whether a statistic is replaced or added to. Replace is the default.
 */
namespace RENRELOR
{
    public enum StatisticUpdateMode
    {
        Replace,
        Addition
    }
}
