/*
 * Statistic about the acting unit alone; it only reports Type as Self.
 */
namespace RENRELOR
{
    public class StatisticItemSelf : StatisticItem
    {
        #region Properties

        public override StatisticItemType Type
        {
            get { return StatisticItemType.Self; }
        }

        #endregion
    }
}
