/*
 * A bottom-bar UI item that also carries a Count.
 */
namespace RENRELOR
{
    public interface IUIUnitSlot : IUIItemBottom, IUIItem
    {
        int Count { get; }
    }
}
