/*
 * Promoted game item with a bundle id and a currency reward.
 */
namespace RENRELOR
{
	public interface IUIOurGame : IUIItem
	{
		string BundleID { get; }

		CurrencyValue Reward { get; }

	}
}
