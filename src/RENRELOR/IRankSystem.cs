/*
 * IStatic participant exposing the current rank and a lookup of a rank by index.
 */
namespace RENRELOR
{
	public interface IRankSystem  : IStatic, ISender, ISubscriber
	{
		IRank Current { get; }

		IRank GetRank (int index);
	}
}
