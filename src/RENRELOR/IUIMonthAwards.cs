/*
 * Month award set that holds only its list of daily bonus entries.
 */
using System.Collections.Generic;
namespace RENRELOR
{
	public interface IUIMonthAwards 
	{
		List<IUIDailyBonus> Days { get; }
	}
}
