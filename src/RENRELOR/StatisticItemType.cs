/*
 * Statistic row kinds. None and Empty are separate values.
 */
namespace RENRELOR
{
    public enum StatisticItemType
    {
        None,
        Empty,
        Simple,
        Self,
        Target
    }
}
