/*
 * Store state holding the current unit and consumable ids and the current unit, with a
 * NotEnoughMoney hook that takes the price.
 */
namespace RENRELOR
{
	public interface IStore : IStatic, ISender, ISubscriber
	{
		int CurrentUnitID { get; set; }

		int CurrentConsumableID { get; set; }

		IUnitHangar CurrentUnit { get; }

		void NotEnoughMoney(CurrencyValue price);
	}
}
