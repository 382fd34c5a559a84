/*
 * Global map made of IUIGMZone zones, with total income, its period and my icon.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IUIGlobalMap 
	{
		IUIGMZone[] Zones  { get; }
		
		CurrencyValue[] TotalIncome { get; }
		
		int TotalIncomePeriod { get; }
		
		Sprite MyIcon { get; }
	}
}
