/*
 * Data object for a full-screen sale offer. It holds an end time in Unix seconds, a description,
 * an ID that picks the sprite resource, a discount and a price set from a type string and an
 * amount.
 */
namespace RENRELOR
{
    using System;
    using UnityEngine;

    public class TankOffer : IUIFullScreenSale
    {
        public int endTime;
        public int Time
        {
            get
            {
                // Current seconds since the Unix epoch. Time is the number of seconds left and
                // goes negative once endTime has passed: endTime 1000 with now at 940 gives 60.
                int dateUTCIntUnix = (int)(DateTime.UtcNow - new DateTime(+1970, 1, 1)).TotalSeconds;
                return endTime - dateUTCIntUnix;

            }
        }
        public string[] Description { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// ID 0 loads "FullSS", and any other ID loads "FullSS_" plus the ID, so 3 gives
        /// "FullSS_3". The sprite is loaded again on every read.
        /// </summary>
        public Sprite Sprite { get { return ARGUETools.LoadResourceSprite(string.Empty, "FullSS" + ((this.ID == 0) ? string.Empty : "_" + this.ID)); } }
        public int Discount { get; set; }
        public string stringID = string.Empty;
        public CurrencyValue price = new CurrencyValue();
        private CurrencyValue priceReal = new CurrencyValue();
        public CurrencyValue Price { get { return priceReal; } }
        public CurrencyValue OldPrice { get { return priceReal; } }

        public string StringID { get { return stringID; } }


        public bool fullScreen;

        public void SetPriceValueString(string type, float amount)
        {
            priceReal.StringCurrency = type;
            priceReal.Amount = amount;
        }

        public void SetDescription(string description)
        {
            Description = new string[] { description };
        }


    }
}
