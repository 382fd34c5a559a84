/*
 * Player profile as an IStatic participant. It holds account identity and flags, hangar slot
 * counts and price, the currency Balance, VIP rates, tutorial flags and an ILevelCalculator, plus
 * check methods that run against that state.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IProfile : IStatic, ISender, ISubscriber
	{
		int ID { get; }

		bool IsModerator  { get; }

		bool Inited  { get; }

		bool NewUser { get; }

		int HangarSlots { get; }		
		
		int EmptySlots   { get; }
		
		int VIPTime   { get; }
		
		int MaxSlots   { get; }
		
		bool HasMaxSlots { get; }
		
		bool HasFreeHangarSlot { get; }

		string PlayerName { get; }

		CurrencyValue ChangeNickPrice { get; }

		Currency Balance { get; }

		ILevelCalculator LevelCalculator  { get; }

		void OpenMarket ();

		/// <summary>
		/// Takes one CurrencyValue and returns nothing.
		/// </summary>
		void ChangeBalance (CurrencyValue value);

		string PlayerEmail { get; }
	
		bool PlayerEmailConfirmed  { get; }
	
		bool IsVip { get; }
	
		float VipExpRate  { get; }
	
		float VipSilverRate  { get; }
	
		bool IsCheater { get; }

		CurrencyValue HangarSlotPrice { get; }
	
		bool BattleTutorialCompleted  { get; }

		/// <summary>
		/// Only the hangar tutorial flag is writable here; BattleTutorialCompleted is read-only.
		/// </summary>
		bool HangarTutorialCompleted  { get; set; }

		 /// <summary>
		 /// loadTutorial defaults to true when omitted.
		 /// </summary>
		 void CheckBloc (bool loadTutorial = true);

		 void CheckTutorial ();

		 void CheckRankUps ();

		string Region  { get; }
		
		 void CheckRate ();
	}
}
