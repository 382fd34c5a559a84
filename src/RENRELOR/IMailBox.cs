/*
 * IStatic, ISender and ISubscriber whose only own member starts a notification check.
 */
namespace RENRELOR
{
	public interface IMailBox : IStatic, ISender, ISubscriber
	{
		void CheckNotifications ();
	}
}
