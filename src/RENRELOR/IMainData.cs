/*
 * Central game data as an IStatic, ISender and ISubscriber, holding catalogues of units,
 * consumables, decals, camouflages, ranks, rewards and hangar slot prices. Entries are looked up
 * by integer id. Consumable slots can be addressed three ways, by slot id, by a number within one
 * slot type, and by a common number across all types, and several methods convert between these
 * forms.
 */
using System.Collections.Generic;
using Tanks.Targets;

namespace RENRELOR
{
	/// <summary>
	/// Main data.
	/// </summary>
	public interface IMainData : IStatic, ISender, ISubscriber
	{
		List<int> MaxLevelUnitID { get;}

		int Group { get; }

		CurrencyValue RewardConnectSocialNet { get; set; }

		CurrencyValue RewardJoinToClan { get; set; }

		IUIDailyAwards Rewards { get; }

		List<IUIUnit> VehicleItems { get; }

		IConsumableEntity[] Consumables { get; }

		IUnitHangar[] HangarUnits { get; }

		int StartHangarSlots { get; }

		IUIRanksInfo RanksInfo { get; }

		CurrencyValue[] HangarSlotPrices { get; }

		IUnitBattle[] BattleUnits { get; }

		List<IUnitHangar> MyUnits { get; }

		IUnitHangar SelectedHangarUnit { get; }

		List<Setting> DisplayingParameters { get; }

		List<Setting> CrewDisplayingParameters { get; }

		List<ConsumableSlotType> ConsumableTypes { get; } 

		List<int> ConsumableSlotsCount { get; }

		List<IUIConsumable> UIConsumables { get; }


		ConsumableSlotType GetConsumableSlotTypeByID(int slotID);

		/// <summary>
		/// ndx defaults to 0 when the caller omits it.
		/// </summary>
		int GetSlotByType (ConsumableSlotType type, int ndx = 0);

		IShellItemHolder LoadShellItemHolder();

		IDecal GetDecalByID (int id);

		ICamouflage GetCamouflageByID (int id);

		IUnitBattle GetUnitBattle (int id);

		IUnitHangar GetUnitHangar (int id);

		IConsumableEntity GetConsumableByID (int id);

		/// <summary>
		/// Filters on both a unit id and a slot type, unlike GetConsumablesBySlotType, which takes
		/// no unit.
		/// </summary>
		List<IConsumableEntity> GetConsumablesByUnit (int id,ConsumableSlotType slotType); 

		/// <summary>
		/// withHidden defaults to false, so a plain call passes false.
		/// </summary>
		List<IConsumableEntity> GetConsumablesBySlotType (ConsumableSlotType type, bool withHidden = false);

		int GetNumberBySloId (int  slotID);

		int GetSlotIDByNumber (ConsumableSlotType typeSlot,int numberSlot);

		/// <summary>
		/// Takes only a number counted across all slot types, where GetSlotIDByNumber also needs
		/// the slot type.
		/// </summary>
		int GetSlotIDByCommonNumber (int numberSlot);

		ConsumableSlotType GetSlotTypeByNumber (int numberSlot);

		ConsumableSlotType GetSlotTypeById (int id);

		int GetSlotsCount (ConsumableSlotType type);

		void OnReturnFromBattle();

		List<IUIUnit> GetUnitsByCountry(int country);
		void BeforeHangarEnter();
	}
}
