/*
 * A plain data record for one donation product, with its prices, display flags and VIP time; it
 * has no behaviour, and both currency values start as new objects.
 */
namespace RENRELOR
{
    public class ProductDonateCatalog
    {
        public string stringID = string.Empty;
        public DonationType donationType;
        public string image = string.Empty;
        public CurrencyValue price = new CurrencyValue();
        public bool forCash;
        public bool isActive;
        public bool showBonusPrice;
        public bool stock;
        public float costForPlayer;
        public int vipSeconds;
        public CurrencyValue bonusPrice = new CurrencyValue();
    }
}
