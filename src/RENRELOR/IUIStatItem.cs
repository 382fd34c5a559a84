/*
 * Pairs a StatisticParameter with an integer value so it can be displayed.
 */
namespace RENRELOR
{
    public interface IUIStatItem
    {
        StatisticParameter Parameter { get; }

        int ValueInt { get; }
    }
}
