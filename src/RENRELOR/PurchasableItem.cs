/*
 * Describes one shop item, filled from the inspector or through the constructor and Set methods,
 * and exposed through IUIBankItem. Each CurrencyValue getter creates an empty value when its field
 * is null and returns the stored object, so the Set methods and callers edit the item itself.
 * Sprite loads a resource by image name on first use and caches it. Premium items also supply
 * localized info keys and a title built from VipSeconds.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class PurchasableItem : IUIBankItem
    {
        /// <summary>
        /// When left empty, the Sprite getter loads one by image name and stores it here.
        /// </summary>
        [SerializeField] private Sprite sprite;

        [SerializeField]
        private string name = "no_name";

        [SerializeField] private CurrencyValue currencyContent;
        [SerializeField] private CurrencyValue currencyBonusContent;

        [SerializeField] private DonationType type = DonationType.Silver;
        [SerializeField] private string stringID = "no_stringID";

        [SerializeField] private int id = -1;
        [SerializeField] private bool sale;
        [SerializeField] private bool animated;
        [SerializeField] private bool isMoney;
        /// <summary>
        /// The constructor may replace this with null; Price then recreates an empty value on
        /// demand.
        /// </summary>
        [SerializeField] private CurrencyValue price = new CurrencyValue();

        [SerializeField] private bool stock;

        [SerializeField] private CurrencyValue currencyStockPrice;

        [SerializeField] private string endTimeStock = string.Empty;

        /// <summary>
        /// Public and serialized; VipSeconds and the Premium title read it.
        /// </summary>
        [SerializeField]
        public int vipSeconds;

        [SerializeField]
        public int durationDiff;

        [SerializeField]
        public int unitID;

        /// <summary>
        /// Name used for the fallback sprite load.
        /// </summary>
        private string image = "No_Icon";

        /// <summary>
        /// Currency arguments left null stay null until their getter first runs and creates an
        /// empty CurrencyValue.
        /// </summary>
        public PurchasableItem(DonationType _type, string _name, string _stringID, int _id, CurrencyValue _price = null,
            CurrencyValue _currencyContent = null, CurrencyValue _currencyBonusContent = null, string _image = "No_Image")
        {
            type = _type;
            stringID = _stringID;
            id = _id;
            price = _price;
            name = _name;

            currencyContent = _currencyContent;
            currencyBonusContent = _currencyBonusContent;
        }

        public PurchasableItem()
        {
        }

        public int VipSeconds => vipSeconds;

        public int UnitID => unitID;

        public string StringID => stringID;

        public bool IsMoney => isMoney;

        public bool Sale => sale;

        public int ID => id;

        /// <summary>
        /// Premium returns six localization keys in a fixed order, in a new array on each read;
        /// every other type gets an empty array.
        /// </summary>
        public string[] DonationInfoDescription
        {
            get
            {
                switch (Type)
                {
                    case DonationType.Premium:
                        return new[]
                        {
                            "UI_VIP_Advantages_3", "UI_VIP_Advantages_2", "UI_VIP_Advantages_1", "UI_VIP_Advantages_6",
                            "UI_VIP_Advantages_5", "UI_VIP_Advantages_4"
                        };
                }

                return new string[] { };
            }
        }
        /// <summary>
        /// Premium fills the localized title template with the day text that
        /// PSYTools.GetLocatizedDays makes from VipSeconds; other types get the literal "No info".
        /// </summary>
        public string DonationInfoTitle
        {
            get
            {
                switch (Type)
                {
                    case DonationType.Premium:
                        return string.Format(PSYGUI.Localize("UI_BankInfoTitle_Premium"),
                            PSYTools.GetLocatizedDays(VipSeconds, true, false));
                }

                return "No info";
            }
        }

        public DonationType Type => type;


        public string Name => name;
        public void SetName(string nameNew)
        {
            name = nameNew;
        }

        /// <summary>
        /// Never returns null, and the returned object is the stored one, so edits through it
        /// change this item.
        /// </summary>
        public CurrencyValue CurrencyContent
        {
            get
            {
                if (currencyContent == null)
                {
                    currencyContent = new CurrencyValue();
                }

                return currencyContent;
            }
        }

        public CurrencyValue CurrencyBonusContent
        {
            get
            {
                if (currencyBonusContent == null)
                {
                    currencyBonusContent = new CurrencyValue();
                }

                return currencyBonusContent;
            }
        }

        /// <summary>
        /// Uses the same lazy creation as CurrencyContent; SetCurrencyStockPrice writes through it.
        /// </summary>
        public CurrencyValue CurrencyStockPrice
        {
            get
            {
                if (currencyStockPrice == null)
                {
                    currencyStockPrice = new CurrencyValue();
                }

                return currencyStockPrice;
            }
        }

        public CurrencyValue Price
        {
            get
            {
                if (price == null)
                {
                    price = new CurrencyValue();
                }

                return price;
            }
        }


        public int Value { get; private set; }

        public int ValueOriginal { get; private set; }


        public bool Animated => animated;

        /// <summary>
        /// Loads from resources with an empty path and the image name when no sprite is set, then
        /// keeps the result, so a later SetSpriteName has no effect.
        /// </summary>
        public Sprite Sprite
        {
            get
            {
                if (sprite == null)
                {
                    sprite = ARGUETools.LoadResourceSprite("", image);
                }

                return sprite;
            }
        }
        public Status Status { get; private set; }

        public bool ForCash { get; set; }

        public bool IsActive
        {
            get;
            set;
        }


        public bool Stock => stock;

        public void SetSale(bool val)
        {
            sale = val;
        }

        public void SetUnitID(int _unitId)
        {
            unitID = _unitId;
        }

        public void SetAnimated(bool val)
        {
            animated = val;
        }

        public void SetStock(bool val)
        {
            stock = val;
        }

        public void SetType(DonationType _type)
        {
            type = _type;
        }

        public void SetStockEndTime(string val)
        {
            endTimeStock = val;
        }

        public void SetStringID(string _id)
        {
            stringID = _id;
        }

        public void SetSpriteName(string spriteName)
        {
            image = spriteName;
        }

        /// <summary>
        /// Sets the currency as a string plus the amount, leaving Price.Type as it was.
        /// </summary>
        public void SetPriceValueString(string type, float amount)
        {
            Price.StringCurrency = type;
            Price.Amount = amount;
        }

        /// <summary>
        /// Goes through the Price getter, so a null price is created before it is written, as in
        /// the other currency setters.
        /// </summary>
        public void SetPriceValue(CurrencyType type, float amount)
        {
            Price.Type = type;
            Price.Amount = amount;
        }

        public void SetCurrencyContent(CurrencyType type, float amount)
        {
            CurrencyContent.Type = type;
            CurrencyContent.Amount = amount;
        }

        public void SetCurrencyBonusContent(CurrencyType type, float amount)
        {
            CurrencyBonusContent.Type = type;
            CurrencyBonusContent.Amount = amount;
        }

        public void SetCurrencyStockPrice(CurrencyType type, float amount)
        {
            CurrencyStockPrice.Type = type;
            CurrencyStockPrice.Amount = amount;
        }

        public int DurationDiff => durationDiff;


        public void SetDurationDiff(int _durationDiff)
        {
            durationDiff = _durationDiff;
        }
    }
}
