/*
 * A timed bank sale offer exposed as a full-screen sale. It reports the seconds left until a Unix
 * end time, holds a display price set from a currency string and amount, and loads its sprite by
 * ID.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    public class BankOffers : IUIFullScreenSale
    {
        public int endTime = 0;
        public string stringID = string.Empty;
        public CurrencyValue price = new CurrencyValue();
        public bool fullScreen = false;
        

        /// <summary>
        /// Filled only by SetPriceValueString and returned by both Price and OldPrice; it is
        /// separate from the public price field.
        /// </summary>
        private CurrencyValue priceReal = new CurrencyValue();

        public int Time
        {
            get
            {
                // Whole seconds since the Unix epoch in UTC. With endTime 1000 and now 400, Time
                // is 600; it goes negative once endTime has passed.
                int timeNow = (int)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);

                return endTime - timeNow;
            }
        }

        public string[] Description { get; set; }

        public CurrencyValue Price { get { return priceReal; } }
        public CurrencyValue OldPrice { get { return priceReal; } }
        public string StringID { get { return stringID; } }

        public void SetPriceValueString(string type, float amount) { priceReal.StringCurrency = type; priceReal.Amount = amount; }
        public void SetDescription(string description) { Description = new string[] { description }; }

        public int ID { get; set; }
        /// <summary>
        /// ID 0 loads "FullSS", and ID 3 loads "FullSS_3".
        /// </summary>
        public Sprite Sprite { get { return ARGUETools.LoadResourceSprite(string.Empty, "FullSS" + (ID == 0 ? string.Empty : "_" + ID)); } }
        public int Discount { get; set; }
    }
}
