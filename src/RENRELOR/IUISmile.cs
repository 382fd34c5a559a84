/*
 * A UI item that adds only a Clear method to IUIItem.
 */
namespace RENRELOR
{
    public interface IUISmile : IUIItem
    {
        void Clear();
    }
}
