/*
 * Bank or shop offer shown in the UI, with price, currency content and bonus, stock price, VIP
 * seconds, sale, stock and cash flags, and text for the donation info panel.
 */
using Fabric;

namespace RENRELOR
{
	public interface IUIBankItem : IUIItem
    {
	    CurrencyValue Price { get; }

		CurrencyValue CurrencyContent { get; }

		CurrencyValue CurrencyBonusContent { get; }

	    CurrencyValue CurrencyStockPrice { get; }

        int UnitID { get; }

        int Value { get; }

		int ValueOriginal { get; }

        bool Animated { get;}

		DonationType Type { get; }

		bool IsMoney { get; }

		bool Sale { get;  }

        /// <summary>
        /// A string identifier kept alongside the integer ID inherited from IUIItem.
        /// </summary>
        string StringID { get;  }

        bool ForCash { get; }

        bool IsActive { get; }

        bool Stock { get; }

	    int VipSeconds { get; }

        int DurationDiff { get; }

        string[] DonationInfoDescription { get; }

        string DonationInfoTitle { get; }

    }
}
