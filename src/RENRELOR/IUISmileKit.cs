/*
 * A priced UI item that groups an array of IUISmile entries and has its own Clear.
 */
namespace RENRELOR
{
    public interface IUISmileKit : IUIItem
    {
        IUISmile[] Items { get; }

        CurrencyValue Price { get; }

        void Clear();
    }
}
