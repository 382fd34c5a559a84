/*
 * One day's bonus on top of IUIItem, with completed and current flags, time, parameters, currency
 * and description.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface IUIDailyBonus : IUIItem
	{
		bool Completed { get; set; }

		bool Current { get; set; }

		int Time { get;}

		List<IUIParameter> UIParameters { get; }

		CurrencyValue Currency { get; }

		string Description { get; }
	}
}
