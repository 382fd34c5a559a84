/*
 * IStatic participant whose TriggerApplied takes the same Message and parameters as ISender.Event.
 */
namespace RENRELOR
{
	public interface ITriggerSystem : IStatic, ISender, ISubscriber
	{
		void TriggerApplied(Message message,params object[] parameters);
	}
}
