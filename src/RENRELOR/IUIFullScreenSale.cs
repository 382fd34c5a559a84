/*
 * Full-screen sale offer with time, description lines, price and old price, discount, id and
 * sprite. SetPriceValueString takes a type string and a float amount.
 */
using RENRELOR;

namespace RENRELOR
{
	public interface IUIFullScreenSale
	{
		int Time { get; }

		string[] Description  { get; }
		
		CurrencyValue Price { get; }
		
		string StringID { get; }

		void SetPriceValueString (string type, float amount);

		void SetDescription (string description);

		int ID { get; }
		
		UnityEngine.Sprite Sprite { get; }

		int Discount { get; set; } 

		CurrencyValue OldPrice { get; } 
	}
}
