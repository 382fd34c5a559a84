/*
 * Daily reward set with an obtained flag, the list of days, and SetIndex to choose an index.
 */
using System.Collections.Generic;

namespace RENRELOR
{
	public interface IUIDailyAwards 
	{
		bool Obtained { get; set; }
		
		List<IUIDailyBonus> Days { get; }
		
		void SetIndex (int index);
	}
}
