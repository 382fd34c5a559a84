/*
 * Exposes to the UI a reward for rating the game and a Full flag.
 */
namespace RENRELOR
{
    public interface IUIRateGame
    {
        CurrencyValue Reward { get; }

        bool Full { get; }
    }
}
