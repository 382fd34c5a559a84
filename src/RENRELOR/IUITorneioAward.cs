/*
 * A UI item that gives the award for a place within a RatingArea.
 */
namespace RENRELOR
{
    public interface IUITorneioAward : IUIItem
    {
        int Place { get; }

        CurrencyValue Award { get; }

        RatingArea Area { get; }
    }
}
