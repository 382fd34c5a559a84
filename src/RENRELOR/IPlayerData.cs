/*
 * IStatic participant with three read-write integers for weapon, primary and secondary.
 */
namespace RENRELOR
{
	public interface IPlayerData : IStatic, ISender, ISubscriber
	{
		int Weapon { get; set; }

		int Primary { get; set; }

		int Secondary { get; set; }
	}
}
