/*
 * Data for the battle result screen: place, outcome, level and experience figures, and currency
 * lists split into normal, award, spend and result values, each with a premium counterpart.
 */
using UnityEngine;
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface IUIBattleResult 
	{
		int Place { get; }
		
		BattleResult BattleResult { get; }
		
		int Level { get; }
		
		Clamper Exp { get; }
		
		int PreviousExp { get; }

		int CurrentExp  { get; }
		
		int[] ExpGrid  { get; }
		
		/// <summary>
		/// The currency lists are settable, so a whole list can be replaced.
		/// </summary>
		List<CurrencyValue> NormalValues { get; set; }
		
		List<CurrencyValue> AwardValues { get; set; }
		
		List<CurrencyValue> SpendValues { get; set; }
		
		List <CurrencyValue> ResultValues { get; set; }

		List <CurrencyValue> PremiumValues { get; set; }

		List <CurrencyValue> AwardPremiumValues { get; set; }

		List <CurrencyValue> SpendPremiumValues { get; set; }

		List <CurrencyValue> ResultPremiumValues { get; set; }

		List<IUIPlayer> Players { get; }
	}
}
