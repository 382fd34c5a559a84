/*
 * Read-only view of one leaderboard row for the UI. Only Country has a setter, so callers may
 * assign it after the row exists.
 */
namespace RENRELOR
{
    public interface IUIRating : IUIItem
    {
        int Score { get; }

        int Place { get; }

        bool Me { get; }

        CurrencyValue Award { get; }

        int Chevron { get; }

        string Country { get; set; }
    }
}
