/*
 * Consumable shown in the UI as a bottom item, with slot id and type, amount, duration, lifetime,
 * cooldown, active time, the units it fits, prices and parameters.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface IUIConsumable : IUIItemBottom
	{
		Clamper GetRealDamage (IUnitHangar veh);

		UnityEngine.Sprite SpritePreview { get; }
		
		/// <summary>
		/// camoType is an int here, unlike the FXLocation used by IModel and IPatternController.
		/// </summary>
		UnityEngine.Sprite GetSpritePreview (int camoType);
		
		bool HasCamoTypes { get; }

		int SlotID { get; }

		ConsumableSlotType SlotType { get; }

		Clamper Amount { get; }

		string Duration { get; } 

		List<int> Units { get; }

		bool IsVip { get; }

		bool IsActive { get; }

		List<IUIParameter> UIParameters { get; }

		CurrencyValue CurrentPrice { get; }

		CurrencyValue SellPrice { get; }

		string Description { get; }

		int LifeTime { get; }

		Clamper CoolDown { get; }

		Clamper ActiveTime { get; }

		/// <summary>
		/// Takes a vehicle id; sell defaults to false.
		/// </summary>
		CurrencyValue GetPrice(int vehID, bool sell = false);

		IUIParameter GetParameter (Setting setting);
	}
}
