/*
 * Global map zone with ownership flag, name, territories, daily income, owner and attacker icons,
 * defend time, tasks, reward and bonus parameters.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IUIGMZone 
	{
		bool IsMine { get; }
		
		string Name { get; }
		
		Clamper Territories { get; }
		
		CurrencyValue[] Daily { get; }
		
		Sprite OwnerIcon { get; }
		
		Sprite AttackerIcon { get; }
		
		int DefendTime { get; }
		
		string[] Tasks { get; }
		
		CurrencyValue Reward { get; }

		IUIParameter[] Bonuses { get; }
	}
}
