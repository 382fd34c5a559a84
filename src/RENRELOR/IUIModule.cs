/*
 * Upgradable module item with type, price, current level and progress time as Clampers, a
 * max-upgrade flag, a level count and displayed parameters.
 */
using System.Collections.Generic;
using RENRELOR;
using UnityEngine;

namespace RENRELOR
{
	public interface IUIModule  : IUIItem
	{
		ModuleType Type { get; }
		
		CurrencyValue CurrentPrice { get; }
		
		Clamper CurrentLevel { get; }
		
		Clamper ProgressTime { get; }
		
		bool IsMaxUpgrade { get; }
		
		int LevelsAmount { get; }
		
		List<IUIParameter> UIParameters { get; }
	}
}
