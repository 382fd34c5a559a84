/*
 * Marks an object whose state is kept in step over the network.
 */
namespace RENRELOR
{
    public interface ISync
    {
    }
}
