/*
 * Builds statistic items and fills them through their polymorphic Init. One Create picks the class
 * from an explicit item type. The other picks it from the statistic parameter, so each kind of
 * event gets the subclass that reads its extra arguments.
 */
namespace RENRELOR
{
    public class StatisticItemFactory
    {
        public IUIStatItem Create(StatisticItemType type, StatisticParameter parameter, params object[] parameters)
        {
            StatisticItem item = null;
            switch (type)
            {
                case StatisticItemType.Target:
                    item = new StatisticItemTarget();
                    break;
                case StatisticItemType.Empty:
                    item = new StatisticItemEmpty();
                    break;
                case StatisticItemType.Self:
                    item = new StatisticItemSelf();
                    break;
                case StatisticItemType.Simple:
                    item = new StatisticItemSimple();
                    break;
            }
            item.Init(parameter, parameters);
            return item;
        }

        public IStatisticItem Create(StatisticParameter parameter, params object[] parameters)
        {
            IStatisticItem item = null;
            switch (parameter)
            {
                case StatisticParameter.Shots:
                    item = new StatisticItemShot();
                    break;
                case StatisticParameter.Hits:
                    item = new StatisticItemHit();
                    break;
                case StatisticParameter.Kills:
                    item = new StatisticItemKill();
                    break;
                case StatisticParameter.Crits:
                    item = new StatisticItemTarget();
                    break;
                case StatisticParameter.Battles:
                case StatisticParameter.Victories:
                    item = new StatisticItemEmpty();
                    break;
                default:
                    item = new StatisticItemSelf();
                    break;
            }
            item.Init(parameter, parameters);
            return item;
        }
    }
}
