/*
 * ISender and ISubscriber, but not IStatic, exposing the daily reward set.
 */
namespace RENRELOR
{
	public interface IRewards : ISubscriber, ISender
	{
		IUIDailyAwards DailyRewards { get; }
	}
}
