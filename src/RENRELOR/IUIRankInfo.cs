/*
 * Rank item with award and daily currency arrays and a Clamper for experience.
 */
using RENRELOR;

namespace RENRELOR
{
	public interface IUIRankInfo : IUIItem
	{
		CurrencyValue[] Awards { get; }

		CurrencyValue[] Daily { get; }

		Clamper Exp { get; }
	}
}
