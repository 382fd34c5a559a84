/*
 * ISubscriber that is initialised with an IStore.
 */
namespace RENRELOR
{
	public interface ISubStore  : ISubscriber
	{
		void Init (IStore store);
	}
}
