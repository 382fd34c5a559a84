/*
 * Rank-up data: a chevron number and two currency values.
 */
using RENRELOR;

namespace RENRELOR
{
	public interface IUIRankUp
	{
		int Chevron { get; }

		CurrencyValue Value1 { get; }

		CurrencyValue Value2 { get; }
	}
}
