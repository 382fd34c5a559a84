/*
 * Runs the in-game bank: it builds a catalog of purchasable items from discounted hangar units and
 * the server's product and offer lists, connects cash items to Unity IAP, and routes buy requests
 * either to a server request or to a store purchase. Messages arrive through Reaction from the UI,
 * data handler and scene manager, and leave through Event to the subscriber list. A ProfileUpdated
 * message rebuilds the catalog and, while no store controller exists, starts Unity Purchasing.
 * OnInitialized then matches store products to catalog items by id, sets localized prices and
 * active flags, and may send the collected full-screen sale offers. Store purchases stay pending
 * after ProcessPurchase and are confirmed only in OnPurchased or OnDeclined, after the bill
 * validator reports.
 */
using RENRELOR;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

using Message = RENRELOR.Message;

namespace RENRELOR
{
    public class BankController : MonoBehaviour, IBank, IStoreListener
    {
        /// <summary>
        /// Set only in OnInitialized. While it is null, ProfileUpdated starts InitializePurchasing,
        /// and IsInitialized stays false.
        /// </summary>
        private IStoreController storeController = null;
        /// <summary>
        /// Assigned together with storeController in OnInitialized; IsInitialized requires both to
        /// be non-null.
        /// </summary>
        private IExtensionProvider extensionProvider;
        /// <summary>
        /// Taken from the same GameObject in InitializePurchasing. ProcessPurchase hands purchases
        /// to it, and its validated and declined events lead to OnPurchased and OnDeclined.
        /// </summary>
        private IapBillValidator iapValidator;

        //List of Items
        [SerializeField]
        private List<PurchasableItem> itemsList = new List<PurchasableItem>();
        private IProfile profile;
        /// <summary>
        /// Read and cleared in the LoadMapComplete case of Reaction, which then requests the hangar
        /// layout.
        /// </summary>
        private bool vipBought = false;
        private bool isInitializedWebGl = false;

        /// <summary>
        /// Latched request flag for SendEventuiFullScreenSaleBankOffers. Once true it stays true,
        /// so a send asked for before the store is ready still happens after OnInitialized.
        /// </summary>
        private bool isNeedSendMessageUiFullScreenSaleBankOffers = false;

        /// <summary>
        /// Starts with an empty handler, so OnPurchased can invoke it with no null check even when
        /// nobody has subscribed. It receives each validated payment.
        /// </summary>
        public event System.Action<IapPayment> OnPurchasedEvent = (IapPayment a) => { };

        /// <summary>
        /// Catalog items made from discounted hangar units, keyed by unit ID. It is read through
        /// UnitItems, which creates it on first use, and it is cleared together with itemsList on
        /// each rebuild.
        /// </summary>
        private Dictionary<int, PurchasableItem> unitItems;

        /// <summary>
        /// Stores the instance in StaticContainer before this object's Start runs, so other
        /// components can reach the bank by StaticType.Bank. It also keeps the object across scene
        /// loads.
        /// </summary>
        private void Awake()
        {
            SaveInstance();
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            // Registers the bank with the UI, data handler and scene manager so that their
            // messages reach Reaction. It also adds the data handler and UI instances as its own
            // subscribers so that Event reaches them. OnDestroy undoes all five.
            StaticType.UI.AddSubscriber(this);
            StaticType.DataHandler.AddSubscriber(this);
            StaticType.SceneManager.AddSubscriber(this);

            AddSubscriber(StaticType.DataHandler.Instance());
            AddSubscriber(StaticType.UI.Instance());

            StartCoroutine(Init());
        }

        /// <summary>
        /// Polls every 0.2 seconds until GameData.ServerDataReceived is true, then ends without
        /// further work.
        /// </summary>
        private IEnumerator Init()
        {
            while(!GameData.ServerDataReceived)
            {
                yield return new WaitForSeconds(0.2f);
            }                
        }

        /// <summary>
        /// Turns a hangar unit on sale into a catalog item. Units with a SalePercent of zero or
        /// below are skipped, and so are units already in UnitItems, so repeated calls for one unit
        /// add a single item.
        /// </summary>
        private void AddUnitItem(IUnitHangar unit)
        {
            if (unit.SalePercent <= 0)
            {
                return;
            }
            if (UnitItems.ContainsKey(unit.ID))
            {
                return;
            }
            
            PurchasableItem purchasable = new PurchasableItem();
            purchasable.SetName(unit.Name);
            purchasable.SetSpriteName("prem_tank_" + unit.ID);
            purchasable.SetType(DonationType.Units);
            // The price is the full amount less the sale share, cut to an int. An amount of 1000
            // with a SalePercent of 0.25 gives (int)(1000 - 250) = 750. The undiscounted amount
            // goes into the bonus content on the next line.
            purchasable.SetPriceValue(unit.CurrentPrice.Type, (int)(unit.CurrentPrice.Amount - unit.CurrentPrice.Amount * unit.SalePercent));
            purchasable.SetCurrencyBonusContent(unit.CurrentPrice.Type, unit.CurrentPrice.Amount);
            purchasable.SetUnitID(unit.ID);
            purchasable.SetStringID(unit.ID.ToString());
            purchasable.SetSale(true);
            
            // The item goes into both the catalog list and UnitItems; the dictionary lets the
            // BuyUnit and SellUnit responses find it by unit.
            this.itemsList.Add(purchasable);
            this.UnitItems.Add(unit.ID, purchasable);

            // A unit already bought stays in the catalog but is inactive, so Empty and TypeExists
            // skip it.
            purchasable.IsActive = true;
            if (unit.Status == Status.Bought)
            {
                purchasable.IsActive = false;
            }
        }
        
        /// <summary>
        /// Creates the dictionary on first access, so callers never see null.
        /// </summary>
        private Dictionary<int, PurchasableItem> UnitItems
        {
            get
            {
                if (unitItems == null)
                {
                    unitItems = new Dictionary<int, PurchasableItem>();
                }
                return unitItems;
            }
        }

        //Список UI
        private List<IUIFullScreenSale> uiFullScreenSaleBankOffers = new List<IUIFullScreenSale>();

        /// <summary>
        /// For DonationType.VipSale it looks for any active item among SaleItems, which holds stock
        /// and unit items. For any other type it looks for an active item of exactly that type in
        /// the full catalog.
        /// </summary>
        public bool TypeExists(DonationType type)
        {
            return type != DonationType.VipSale
                ? Items.Where(x => x != null && x.Type == type && x.IsActive).Count() > 0
                : SaleItems.Where(x => x != null && x.IsActive).Count() > 0;
        }

        /// <summary>
        /// True when no non-null item in the catalog is active, including when the catalog is
        /// empty.
        /// </summary>
        public bool Empty { get { return Items.Where(x => x != null && x.IsActive).Count() == 0; } }

        /// <summary>
        /// Copies itemsList into a new array on each read. Inactive items are included.
        /// </summary>
        public IUIBankItem[] Items { get { return itemsList.ToArray(); } }

        /// <summary>
        /// Parses the server's bank offer list into offers keyed by id. Each element must be a
        /// Dictionary&lt;string, object&gt;. A price counts only when both currency and value are
        /// present, and any currency other than "gold" is read as Silver. Offers flagged fullScreen
        /// are also appended to uiFullScreenSaleBankOffers. A null list gives an empty dictionary.
        /// </summary>
        private Dictionary<string, BankOffers> GetBankOffersDict(List<object> bankOffersList)
        {
            Dictionary<string, BankOffers> dic = new Dictionary<string, BankOffers>();
            if (bankOffersList == null)
            {
                return dic;
            }
            for (int i = 0; i < bankOffersList.Count; i++)
            {
                BankOffers item = new BankOffers();
                var map = bankOffersList[i] as Dictionary<string, object>;
                if (map.ContainsKey("id"))
                {
                    item.stringID = map["id"] as string;
                }
                if (map.ContainsKey("price"))
                {
                    var priceMap = map["price"] as Dictionary<string, object>;
                    if (priceMap.ContainsKey("currency") && priceMap.ContainsKey("value"))
                    {
                        var currency = CurrencyType.Silver;
                        if (priceMap["currency"] as string == "gold")
                        {
                            currency = CurrencyType.Gold;
                        }
                        if (priceMap["currency"] as string == "silver")
                        {
                            currency = CurrencyType.Silver;
                        }
                        var value = float.Parse(priceMap["value"].ToString());
                        item.price = new CurrencyValue(currency, value);
                    }
                }
                if (map.ContainsKey("endTime"))
                {
                    item.endTime = int.Parse(map["endTime"].ToString());
                }
                if (map.ContainsKey("fullScreen"))
                {
                    item.fullScreen = (bool)map["fullScreen"];
                    if (item.fullScreen)
                    {
                        uiFullScreenSaleBankOffers.Add(item);
                    }
                }              
                // Dictionary.Add throws on an id already present, which stops parsing of the rest
                // of the list.
                dic.Add(item.stringID, item);
            }

            return dic;
        }

        /// <summary>
        /// Parses VIP offers the same way as bank offers, except that elements lacking either id or
        /// durationDiff are skipped instead of added. durationDiff is read as an int into
        /// durationInSeconds.
        /// </summary>
        private Dictionary<string, VipOffer> GetBankVipsOffersDict(List<object> vipsOffersList)
        {
            Dictionary<string, VipOffer> dic = new Dictionary<string, VipOffer>();

            if (vipsOffersList == null)
            {
                return dic;
            }
            for (int i = 0; i < vipsOffersList.Count; i++)
            {
                var map = vipsOffersList[i] as Dictionary<string, object>;
                if (map.ContainsKey("id") && map.ContainsKey("durationDiff"))
                {
                    VipOffer item = new VipOffer();
                    if (map.ContainsKey("id"))
                    {
                        item.stringID = map["id"] as string;
                    }
                    if (map.ContainsKey("durationDiff"))
                    {
                        item.durationInSeconds = int.Parse(map["durationDiff"].ToString());
                    }
                    if (map.ContainsKey("endTime"))
                    {
                        item.endTime = int.Parse(map["endTime"].ToString());
                    }
                    if (map.ContainsKey("fullScreen"))
                    {
                        item.fullScreen = (bool)map["fullScreen"];
                        if (item.fullScreen)
                        {
                            uiFullScreenSaleBankOffers.Add(item);
                        }
                    }
                    dic.Add(item.stringID, item);
                }
            }

            return dic;
        }

        /// <summary>
        /// Parses the product catalog. Each field is optional and read only when its key exists.
        /// The type goes through ParsDonationType, so an unrecognised string becomes Units.
        /// bonusPrice is read only when showBonusPrice is true and the key is present. Prices
        /// follow the offer rule: both currency and value are required, and anything other than
        /// "gold" counts as Silver.
        /// </summary>
        private Dictionary<string, ProductDonateCatalog> GetBankProduct(List<object> products)
        {
            Dictionary<string, ProductDonateCatalog> dic = new Dictionary<string, ProductDonateCatalog>();
            if (products == null)
            {
                return dic;
            }
            for (int i = 0; i < products.Count; i++)
            {
                ProductDonateCatalog item = new ProductDonateCatalog();
                var map = products[i] as Dictionary<string, object>;
                if (map.ContainsKey("id"))
                {
                    item.stringID = map["id"] as string;
                }
                if (map.ContainsKey("forCash"))
                {
                    item.forCash = (bool)map["forCash"];
                }
                if (map.ContainsKey("type"))
                {
                    item.donationType = ParsDonationType(map["type"].ToString());
                }
                if (map.ContainsKey("image"))
                {
                    item.image = map["image"].ToString();
                }
                if (map.ContainsKey("isActive"))
                {
                    item.isActive = (bool)map["isActive"];
                }
                if (map.ContainsKey("vipSeconds"))
                {
                    item.vipSeconds = int.Parse(map["vipSeconds"].ToString());
                }
                if (map.ContainsKey("price"))
                {
                    var priceMap = map["price"] as Dictionary<string, object>;
                    if (priceMap.ContainsKey("currency") && priceMap.ContainsKey("value"))
                    {
                        CurrencyType currency = CurrencyType.Silver;
                        if (priceMap["currency"] as string == "gold")
                        {
                            currency = CurrencyType.Gold;
                        }
                        if (priceMap["currency"] as string == "silver")
                        {
                            currency = CurrencyType.Silver;
                        }
                        float value = float.Parse(priceMap["value"].ToString());
                        item.price = new CurrencyValue(currency, value);
                    }
                }
                if (map.ContainsKey("showBonusPrice"))
                {
                    item.showBonusPrice = (bool)map["showBonusPrice"];
                    if (item.showBonusPrice && map.ContainsKey("bonusPrice"))
                    {
                        var bonusPriceMap = map["bonusPrice"] as Dictionary<string, object>;
                        if (bonusPriceMap.ContainsKey("currency") && bonusPriceMap.ContainsKey("value"))
                        {
                            CurrencyType currency = CurrencyType.Silver;
                            if (bonusPriceMap["currency"] as string == "gold")
                            {
                                currency = CurrencyType.Gold;
                            }
                            else if (bonusPriceMap["currency"] as string == "silver")
                            {
                                currency = CurrencyType.Silver;
                            }
                            float value = float.Parse(bonusPriceMap["value"].ToString());
                            item.bonusPrice = new CurrencyValue(currency, value);
                        }
                    }
                }
                if (map.ContainsKey("stock"))
                {
                    item.stock = (bool)map["stock"];
                }
                if (map.ContainsKey("costForPlayer"))
                {
                    item.costForPlayer = float.Parse(map["costForPlayer"].ToString());
                }               
                dic.Add(item.stringID, item);
            }

            return dic;
        }

        /// <summary>
        /// Parses per-vehicle discount offers; entries without an id are skipped. The numeric id
        /// becomes the key and, through the assignment inside Add, also the offer's stringID, so id
        /// 42 is stored under "42".
        /// </summary>
        public Dictionary<string, TankOffer> GetBankTankOffersDict(List<object> tankOffersList)
        {
            Dictionary<string, TankOffer> dic = new Dictionary<string, TankOffer>();
            
            if (tankOffersList == null)
            {
                return dic;
            }
            for (int i = 0; i < tankOffersList.Count; i++)
            {
                var map = tankOffersList[i] as Dictionary<string, object>;
                if (map.ContainsKey("id"))
                {
                    TankOffer item = new TankOffer();
                    if (map.ContainsKey("id"))
                    {
                        item.ID = int.Parse(map["id"].ToString());
                    }
                    if (map.ContainsKey("discount"))
                    {
                        item.Discount = int.Parse(map["discount"].ToString());
                    }
                    if (map.ContainsKey("endTime"))
                    {
                        item.endTime = int.Parse(map["endTime"].ToString());
                    }
                    if (map.ContainsKey("fullScreen"))
                    {
                        item.fullScreen = (bool)map["fullScreen"];
                        if (item.fullScreen)
                        {
                            uiFullScreenSaleBankOffers.Add(item);
                        }
                    }
                    dic.Add(item.stringID = item.ID.ToString(), item);
                }
            }

            return dic;
        }

        /// <summary>
        /// Rebuilds the whole catalog from hangar units and the GameData lists. It runs only while
        /// the store is not initialized. Once OnInitialized has set the controller and extensions,
        /// it returns at once and the current items stay. All three collections are cleared first,
        /// so a second call before initialization does not duplicate entries.
        /// </summary>
        public void UpdateProducstData()
        {
            if (IsInitialized)
            {
                return;
            }
            itemsList.Clear();
            UnitItems.Clear();           
            uiFullScreenSaleBankOffers.Clear();

            // Discounted units are added before the server products, so
            // GetPurchasableItemByStringID finds a unit item before a product that has the same
            // id.
            for (int i = 0; i < StaticContainer.MainData.HangarUnits.Length; i++)
            {
                AddUnitItem(StaticContainer.MainData.HangarUnits[i]);
            }

            // Besides building their dictionaries, the offer parsers refill
            // uiFullScreenSaleBankOffers, which was cleared above.
            Dictionary<string, BankOffers> bankOffersDictionary = GetBankOffersDict(GameData.bankOffersList);
            Dictionary<string, VipOffer> vipOffersDictionary = GetBankVipsOffersDict(GameData.vipsOffersList);
            Dictionary<string, TankOffer> tankOffersDictionary = GetBankTankOffersDict(GameData.vehicleOffersList);
            Dictionary<string, ProductDonateCatalog> productsDictionary = GetBankProduct(GameData.products);
            Dictionary<string, object> socialPrices = GameData.socialPrices;

            foreach (var item in productsDictionary)
            {
                PurchasableItem purchasable = new PurchasableItem();
                ProductDonateCatalog product = item.Value;
                purchasable.SetStringID(product.stringID);
                purchasable.vipSeconds = product.vipSeconds;
                purchasable.SetName(product.stringID);
                purchasable.SetSpriteName(product.image);
                purchasable.ForCash = product.forCash;
                purchasable.IsActive = product.isActive;
                purchasable.SetType(product.donationType);
                // Non-cash items are priced in game currency at once, and their full-screen offer
                // is refreshed now. Cash items keep the currency they grant as content and get a
                // provisional USD price from costForPlayer. OnInitialized replaces that price with
                // the store's localized price when the product is available.
                if (!product.forCash)
                {
                    purchasable.SetPriceValue(product.price.Type, product.price.Amount);
                    UpdateDataUiFullScreenSaleBankOffers(purchasable);
                }
                else
                {
                    purchasable.SetCurrencyContent(product.price.Type, product.price.Amount);
                    purchasable.SetPriceValueString("USD", product.costForPlayer);
                }
                purchasable.ForCash = product.forCash;
                purchasable.IsActive = product.isActive;
                purchasable.SetSale(product.showBonusPrice);
                purchasable.SetCurrencyBonusContent(product.bonusPrice.Type, product.bonusPrice.Amount);
                // A bank offer turns the item into a stock item, with its stock price taken from
                // the offer. The bonus is the relative gain over the normal content: content 1000
                // and an offer of 1200 give (1200 - 1000) / 1000 = 0.2.
                if (bankOffersDictionary.ContainsKey(purchasable.StringID))
                {
                    purchasable.SetSale(false);
                    purchasable.SetStock(true);
                    purchasable.SetCurrencyStockPrice(bankOffersDictionary[purchasable.StringID].price.Type, bankOffersDictionary[purchasable.StringID].price.Amount);
                    float bonus = (bankOffersDictionary[purchasable.StringID].price.Amount - purchasable.CurrencyContent.Amount) / purchasable.CurrencyContent.Amount;
                    purchasable.SetCurrencyBonusContent(bankOffersDictionary[purchasable.StringID].price.Type, bonus);
                }
                // A VIP offer marks the item as stock and stores the offer Duration both as the
                // duration difference and as an Exp-typed stock price. The bonus is the gain of
                // Duration over the item's vipSeconds converted to days by dividing by 86400.
                if (vipOffersDictionary.ContainsKey(purchasable.StringID))
                {
                    purchasable.SetStock(true);
                    purchasable.SetDurationDiff(vipOffersDictionary[purchasable.StringID].Duration);
                    purchasable.SetCurrencyStockPrice(CurrencyType.Exp, vipOffersDictionary[purchasable.StringID].Duration);
                    float bonus = (vipOffersDictionary[purchasable.StringID].Duration - purchasable.vipSeconds / 86400) / (purchasable.vipSeconds / 86400);
                    purchasable.SetCurrencyBonusContent(CurrencyType.Exp, bonus);
                }
                
                // Unit-type products are tied to a hangar unit by UnitID. When the unit is
                // missing, continue skips the item, so it is never added to itemsList. An
                // installed unit makes the item inactive.
                if (purchasable.Type == DonationType.Units)
                {
                    IUIUnit unitHangar = (IUIUnit)StaticContainer.MainData.GetUnitHangar(purchasable.UnitID);
                    Debug.LogError("check: " + purchasable.UnitID);
                    if (unitHangar == null)
                    {
                        continue;
                    }
                    if (unitHangar.Status == Status.Installed)
                    {
                        purchasable.IsActive = false;
                    }
                    // The unit's SalePrice starts from a Clone of the item's bonus content and is
                    // reduced by CurrentPrice times SalePercent. Bonus 1000, price 800 and
                    // SalePercent 0.25 give 1000 - 200 = 800.
                    unitHangar.SalePrice = purchasable.CurrencyBonusContent.Clone();
                    unitHangar.SalePrice.Amount -= (unitHangar.CurrentPrice.Amount * unitHangar.SalePercent);
                }

                itemsList.Add(purchasable);
            }
        }

        /// <summary>
        /// Collects the stock items and every unit item, active or not, into a new array in catalog
        /// order. TypeExists filters these by IsActive for DonationType.VipSale.
        /// </summary>
        public IUIBankItem[] SaleItems
        {
            get
            {
                List<IUIBankItem> saleItems = new List<IUIBankItem>();

                for (int i = 0; i < itemsList.Count; i++)
                {
                    if (itemsList[i].Stock || itemsList[i].Type == DonationType.Units)
                    {
                        saleItems.Add(itemsList[i]);
                    }
                }

                IUIBankItem[] itemsSsetArray = new IUIBankItem[saleItems.Count];
                for (int i = 0; i < itemsSsetArray.Length; i++)
                {
                    itemsSsetArray[i] = saleItems[i];
                }
                return itemsSsetArray;
            }
        }

        /// <summary>
        /// Fixed at false whatever the catalog holds; Empty is the property that looks at active
        /// items.
        /// </summary>
        public bool IsEmpty { get { return false; } }

        #region static

        public StaticType StaticType { get { return RENRELOR.StaticType.Bank; } }
        /// <summary>
        /// Registers this instance under StaticType.Bank; DeleteInstance sets the same slot back to
        /// null.
        /// </summary>
        public void SaveInstance() { StaticContainer.Set(StaticType, this); }
        /// <summary>
        /// Drops the data handler link in both directions and clears the static slot. OnDestroy
        /// calls it and then repeats those removals. The removal from the bank's own list uses
        /// List.Remove, which just returns false when the subscriber is already gone.
        /// </summary>
        public void DeleteInstance()
        {
            StaticType.DataHandler.RemoveSubscriber(this);
            RemoveSubscriber(StaticType.DataHandler.Instance());
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        #region iSubscriber
        /// <summary>
        /// The getter prefixes the GameObject name with "[Bank] ". The setter writes the plain
        /// value to the name, so reading it back adds the prefix again.
        /// </summary>
        public string Description { get { return "[Bank] " + name; } set { name = value; } }

        private List<ISubscriber> subscribers;

        /// <summary>
        /// Created on first access, so Event and AddSubscriber never work on a null list.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// Ignores a subscriber already in the list, so Event never delivers a message twice to the
        /// same one.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Delivers the message to each subscriber in list order by calling its Reaction with the
        /// same parameters.
        /// </summary>
        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        /// <summary>
        /// Handles incoming messages, reading parameters by type through Get. Messages not listed
        /// in the switch are ignored.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            IProfile profile = null;
            switch (message)
            {
                // After a map load, a set vipBought flag requests the hangar layout once and is
                // then cleared.
                case Message.LoadMapComplete:
                    if (!vipBought)
                    {
                        break;
                    }
                    Event(Message.LayoutRequest, ARPage.Hangar);
                    vipBought = false;
                    break;
                // A buy request from the UI carries a product string id, and unknown ids stop
                // here. Items paid in game currency are checked against the profile balance. Cash
                // items go to the store.
                case Message.BankBuyProductId:
                    string productId = parameters.Get<string>(0);
                    Debug.LogError("TF: Buy, sale: " + productId);
                    IUIBankItem saleItem = GetPurchasableItemByStringID(productId);
                    if (saleItem == null || saleItem.StringID == null)
                    {
                        break;
                    }
                    profile = StaticContainer.Get<IProfile>(RENRELOR.StaticType.Profile);
                    var price = saleItem.Price.Clone();
                    if (!saleItem.ForCash)
                    {
                        if (!profile.Balance.Enough(price))
                        {
                            // On a shortfall the store is told the missing amount, not the full
                            // price. A price of 500 gold with 320 gold in the balance reports 180.
                            price.SetAmount(price.Amount - profile.Balance[price.Type].Amount);
                            RENRELOR.StaticType.Store.Instance<IStore>().NotEnoughMoney(price);

                            break;
                        }
                        // The UI is locked before the request. The BuyVip response, OnPurchased,
                        // OnDeclined and OnPurchaseFailed send the matching unlock.
                        Event(Message.LockUI, true);
                        // Unit items are bought through PSYGUI with the unit ID. Every other
                        // non-cash type is sent to the server as a VIP purchase with the item's
                        // StringID.
                        if (saleItem.Type == DonationType.Units)
                        {
                            PSYGUI.Event(PSYEvent.BuyUnit, PSYTools.ToParam(saleItem.UnitID));
                        }
                        else
                        {
                            BuyVip(saleItem.StringID);
                        }
                    }
                    else
                    {
                        Event(Message.LockUI, true);
                        BuyProductId(saleItem.StringID);
                    }
                    break;

                // Each profile update rebuilds the catalog first. It starts Unity Purchasing only
                // while no store controller exists, so OnInitialized later finds the items it
                // matches by id.
                case Message.ProfileUpdated:
                    Debug.Log("TF: BankController: case Message.ProfileInited: -> UpdateProducstData()");
                    UpdateProducstData();
                    if (storeController == null)
                    {
                        InitializePurchasing();
                    }
                    break;

                case Message.DataResponse:
                    DataKey key = parameters.Get<DataKey>(0);
                    var result = false;
                    switch (key)
                    {
                        // Unlocks the UI whatever the result. On success, an AppsFlyer VIP
                        // purchase event is tracked when the response carries a productCode, and
                        // the loading scene is entered either way.
                        case DataKey.BuyVip:
                            Event(Message.LockUI, false);
                            result = parameters.Get<bool>(0);
                            if (result)
                            {
                                Dictionary<string, string> customMap = parameters.Get<Dictionary<string, string>>(0);
                                if (customMap != null && customMap.ContainsKey("productCode"))
                                {
                                    IAppsFlyerImpl appsFlyerImpl = StaticType.AppsFlyerImpl.Instance<IAppsFlyerImpl>();
                                    string eventName = "af_purchase_vip";
                                    Dictionary<string, string> eventValues = new Dictionary<string, string> { 
                                        { "af_content_type", "VIP" }, 
                                        { "af_content_id", customMap["productCode"] }
                                    };
                                    appsFlyerImpl.TrackRichEvent(eventName, eventValues);
                                }

                                Loading.GoToLoadingScene();                             
                            }
                            break;
                        // For bought or sold units, a response without a unitId, or with an ID the
                        // hangar does not know, leaves Reaction through return. For a unit on
                        // sale, the matching UnitItems entry is set inactive on buy and active on
                        // sell, and then UpdateProducstData is called.
                        case DataKey.BuyUnit:
                        case DataKey.SellUnit:
                            Debug.Log("TF: BuyUnit.Reaction: OK. SaleType: " + key);
                            int unitId = -1;
                            Dictionary<string, int> dict = parameters.Get<Dictionary<string, int>>(0);
                            if (dict == null || !dict.ContainsKey("unitId"))
                            {
                                return;
                            }
                            dict.TryGetValue("unitId", out unitId);                          
                            IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(unitId);
                            if (unit == null)
                            {
                                return;
                            }
                            if (unit.SalePercent > 0)
                            {
                                foreach (var item in UnitItems)
                                {
                                    if (item.Value.unitID == unitId)
                                    {
                                        switch (key)
                                        {
                                            case DataKey.BuyUnit:
                                                item.Value.IsActive = false;
                                                break;
                                            case DataKey.SellUnit:
                                                item.Value.IsActive = true;
                                                break;
                                        }
                                    }
                                }
                                UpdateProducstData();
                            }
                            break;
                    }
                    break;
                // Only UI requests for GetBankItems are handled, and only after the store is
                // initialized. With show true, the donation page opens on the requested type, but
                // only if that type has an active item. With show false, the donation page is laid
                // out with null parameters.
                case Message.DataRequest:
                    DataType type = parameters.Get<DataType>(0);
                    if (type == DataType.UI)
                    {
                        DataKey dataKey = parameters.Get<DataKey>(0);
                        switch (dataKey)
                        {
                            case DataKey.GetBankItems:
                                if (!IsInitialized)
                                {
                                    break;
                                }
                                var show = parameters.Get<bool>(0);
                                if (show && !TypeExists(parameters.Get<DonationType>(0)))
                                {
                                    break;
                                }
                                DonationType typeParameters = parameters.Get<DonationType>(0);
                                if (show)
                                {
                                    ARGUEManager.Layout(ARPage.Donation, PSYParams.New(typeParameters));
                                }
                                else
                                {
                                    ARGUEManager.Layout(ARPage.Donation, null);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Sends a server data request to the subscribers with the BuyVip key and the productCode
        /// pair. The answer is handled in Reaction under DataResponse with DataKey.BuyVip.
        /// </summary>
        public void BuyVip(string productID)
        {
            Event(Message.DataRequest, DataType.Server, DataKey.BuyVip, "productCode", productID);
        }

        /// <summary>
        /// Starts a Unity IAP purchase when the store is initialized and the product exists and is
        /// available; otherwise it only writes a log line. The outcome arrives through
        /// ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public void BuyProductId(string productId)
        {
            if (IsInitialized)
            {
                Product product = storeController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("TF: BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
        }

        #region Interface IStoreListener

        // ------------------------------------------- Методы класса ------------------------------------------- //

        private void InitializePurchasing()
        {
            // Returns at once if the store is already initialized. It needs an IapBillValidator
            // component on the same GameObject. The validator's events are hooked to OnPurchased
            // and OnDeclined before the store is started.
            if (IsInitialized)
            {
                return;
            }
            iapValidator = gameObject.GetComponent<IapBillValidator>();
            iapValidator.onPurchaseValidatedEvent += OnPurchased;
            iapValidator.onPurchaseDeclinedEvent += OnDeclined;

            //Create a builder, first passing in a suite of Unity provided stores.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Each product from ProductDatabase is added with its general Id and type, plus one
            // store-specific id per override, keyed by the store's name.
            List<TelronoProduct> products = ProductDatabase.GetProducts(false);
            foreach (TelronoProduct product in products)
            {                
                //Create your own IDs class instance
                var ids = new IDs();
                //Iterate through all the overrides available for current product and map a store ID for each one of them
                foreach (StoreSpecificId specificId in product.IdOverrides)
                {
                    ids.Add(specificId.Id, new[] { specificId.Store.ToString() });
                }
                //Add product with explicit store-specific IDs
                builder.AddProduct(product.Id, product.Type, ids);
            }

            // Initialization is asynchronous: Unity IAP calls back OnInitialized or
            // OnInitializeFailed on this listener.
            UnityPurchasing.Initialize(this, builder);           
        }

        /// <summary>
        /// True only after OnInitialized has stored both the controller and the extensions.
        /// Rebuilds, bank item requests, cash purchases and the full-screen send depend on it.
        /// </summary>
        public bool IsInitialized
        {
            get
            {              
                return storeController != null && extensionProvider != null;
            }
        }

        /// <summary>
        /// Stores the controller and extensions, which makes IsInitialized true. It then walks
        /// every store product and updates the first catalog item with the same id. Premium items
        /// sold for game currency are left as they are. Any other item is deactivated when the
        /// product is unavailable or disabled, or when the item is already inactive. Otherwise it
        /// is activated with the store's localized price and currency code. Its full-screen offer
        /// is refreshed either way.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("TF: BankController.UnityPurchasing.Initialize(this, builder);.OnInitialized: PASS");

            storeController = controller;
            extensionProvider = extensions;

            PurchasableItem item = null;
            foreach (Product p in storeController.products.all)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    item = itemsList[i];
                    if (item.StringID == p.definition.id)
                    {
                        if (item.Type != DonationType.Premium || item.ForCash)
                        {
                            if (!p.availableToPurchase || !p.definition.enabled || !item.IsActive)
                            {
                                item.IsActive = false;
                                UpdateDataUiFullScreenSaleBankOffers(item);

                                break;
                            }
                            item.IsActive = true;
                            item.SetPriceValueString(p.metadata.isoCurrencyCode, (float)p.metadata.localizedPrice);

                            UpdateDataUiFullScreenSaleBankOffers(item);
                        }
                        break;
                    }
                }
            }

            // Tells subscribers the store is ready. The full-screen offers are sent only if a send
            // was requested earlier, because this call passes false.
            Event(Message.OnBankIAPInitialized);          
            SendEventuiFullScreenSaleBankOffers();
        }

        
        /// <summary>
        /// Finds the first full-screen offer with the item's StringID. For an active item it copies
        /// the price and builds a description. Cash items show the stock price amount and a
        /// translated currency label, and other items show VipSeconds with a translated day label.
        /// For an inactive item the offer is removed from the list, so it is not sent later.
        /// </summary>
        private void UpdateDataUiFullScreenSaleBankOffers(PurchasableItem item)
        {
            for (int i = 0; i < uiFullScreenSaleBankOffers.Count; i++)
            {
                if (uiFullScreenSaleBankOffers[i].StringID == item.StringID)
                {
                    if (item.IsActive)
                    {
                        uiFullScreenSaleBankOffers[i].SetPriceValueString(item.Price.StringCurrency, item.Price.Amount);

                        if (item.ForCash)
                        {                            
                            uiFullScreenSaleBankOffers[i].SetDescription(ARGUETools.CurrencyFormat(item.CurrencyStockPrice.Amount, false) + " " + ("UI_FSS_" + item.CurrencyStockPrice.Type).Translate());
                        }
                        else
                        {
                            uiFullScreenSaleBankOffers[i].SetDescription(item.VipSeconds.ToString() + " " + "UI_Day_3".Translate());
                        }
                    }
                    else
                    {
                        uiFullScreenSaleBankOffers.RemoveAt(i);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Maps server type strings: "vip" to Premium, "gold" to Gold, "silver" to Silver and "kit"
        /// to Actions. Any other string falls back to Units.
        /// </summary>
        private DonationType ParsDonationType(string fromServer)
        {
            switch (fromServer)
            {
                case "vip":
                    return DonationType.Premium;
                case "gold":
                    return DonationType.Gold;
                case "silver":
                    return DonationType.Silver;
                case "kit":
                    return DonationType.Actions;
            }
            return DonationType.Units;
        }

        /// <summary>
        /// With no store, every cash item and every non-Premium item is deactivated. Only Premium
        /// items sold for game currency keep their state.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("TF: BankController.OnInitializeFailed InitializationFailureReason:" + error);

            for (int i = 0; i < itemsList.Count; i++)
            {
                if (itemsList[i].Type != DonationType.Premium || itemsList[i].ForCash)
                {
                    Debug.LogError("TF: BankController DISABLED: productID:" + itemsList[i].StringID);
                    itemsList[i].IsActive = false;
                }
            }
        }

        /// <summary>
        /// Always returns Pending, so Unity IAP keeps the transaction open until
        /// ConfirmPendingPurchase is called in OnPurchased or OnDeclined. The purchase goes to the
        /// validator only once server data has arrived; otherwise nothing here confirms it.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("TF: ProcessPurchase: " + string.Format("Product: '{0}'", args.purchasedProduct.definition.storeSpecificId));

            if (GameData.ServerDataReceived)
            {
                Debug.Log("TF: ProcessPurchase; GameData.ServerDataReceived: TRUE ");
                iapValidator.onPurchasedCallback(args.purchasedProduct);
            }
            else
            {
                Debug.Log("TF: ProcessPurchase; GameData.ServerDataReceived: FALSE ");
            }
                        
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Unlocks the UI that the buy request locked, and tracks the failure with its price,
        /// currency, product id and reason.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {

            Event(Message.LockUI, false);

            Debug.Log("TF: OnPurchaseFailed: FAIL. Product: " + string.Format("'{0}'", product.definition.storeSpecificId) + ", PurchaseFailureReason: " + failureReason);

            // Add Info for AppsFlyer
            IAppsFlyerImpl appsFlyerImpl = StaticType.AppsFlyerImpl.Instance<IAppsFlyerImpl>();
            string eventName = "purchase_failed";
            Dictionary<string, string> eventValues = new Dictionary<string, string> {
                { "af_price", product.metadata.localizedPrice.ToString() },
                { "af_currency", product.metadata.isoCurrencyCode },
                { "af_content_id", product.definition.id },
                { "reason", failureReason.ToString() },
            };

            appsFlyerImpl.TrackRichEvent(eventName, eventValues);
        }

        /// <summary>
        /// Runs after the validator accepts the payment. It unlocks the UI and confirms the pending
        /// purchase so the store closes it. It then saves the profile to the server and raises
        /// OnPurchasedEvent. Finally it reports revenue to AppsFlyer and the item to Google
        /// Analytics, using the receipt as the transaction ID.
        /// </summary>
        private void OnPurchased(IapPayment iapPayment)
        {
            Event(Message.LockUI, false);

            storeController.ConfirmPendingPurchase(iapPayment.product);

            string productId = iapPayment.product.definition.id;
            decimal localizedPrice = iapPayment.product.metadata.localizedPrice;
            string isoCurrencyCode = iapPayment.product.metadata.isoCurrencyCode;

            Debug.Log("TF: Purchase OK: " + productId);

            Debug.Log("TF: Receipt: " + iapPayment.receipt);
            Debug.Log(string.Format("{0} has been purchased.", iapPayment.product.metadata.localizedTitle));

            ProfileInfo.SaveToServer(null);
            OnPurchasedEvent(iapPayment);

            // Add Info for AppsFlyer
            IAppsFlyerImpl appsFlyerImpl = StaticType.AppsFlyerImpl.Instance<IAppsFlyerImpl>();
            string eventName = "af_purchase";
            Dictionary<string, string> eventValues = new Dictionary<string, string> {
                { "af_revenue", localizedPrice.ToString() },
                { "af_currency", isoCurrencyCode },
                { "af_content_id", productId },
            };

            appsFlyerImpl.TrackRichEvent(eventName, eventValues);

            // Add Info for Google Analytics for purchase confirmaiton
            GoogleAnalyticsWrapper.LogItem(new ItemHitBuilder()
                                            .SetTransactionID(iapPayment.receipt)
                                            .SetSKU(productId)
                                            .SetName(iapPayment.product.metadata.localizedTitle)
                                            .SetQuantity(1L)
                                            .SetPrice((double)Convert.ToDouble(localizedPrice))
                                            .SetCurrencyCode(isoCurrencyCode));
        }

        /// <summary>
        /// A declined purchase is still confirmed, so the store finishes the transaction instead of
        /// delivering it again. The decline is tracked as purchase_not_validated.
        /// </summary>
        private void OnDeclined(IapPayment iapPayment)
        {
            Event(Message.LockUI, false);

            storeController.ConfirmPendingPurchase(iapPayment.product);

            Debug.Log("TF: Purchase failed: " + iapPayment.product.definition.id);

            // Add Info for AppsFlyer
            IAppsFlyerImpl appsFlyerImpl = StaticType.AppsFlyerImpl.Instance<IAppsFlyerImpl>();
            string eventName = "purchase_not_validated";
            Dictionary<string, string> eventValues = new Dictionary<string, string> {
                { "af_price", iapPayment.product.metadata.localizedPrice.ToString() },
                { "af_currency", iapPayment.product.metadata.isoCurrencyCode },
                { "af_content_id", iapPayment.product.definition.id },
            };

            appsFlyerImpl.TrackRichEvent(eventName, eventValues);
        }
        #endregion

        /// <summary>
        /// Tells whether any active item sells the given currency. Gold and Silver map to their
        /// donation types, and any other currency checks Actions items. It returns false before the
        /// store is initialized.
        /// </summary>
        public bool AvailabilityCheckDonationType(CurrencyType currencyType)
        {
            if (!IsInitialized)
            {
                return false;
            }
            DonationType searchDType = DonationType.Actions;
            if (currencyType == CurrencyType.Gold)
            {
                searchDType = DonationType.Gold;

            }
            else if (currencyType == CurrencyType.Silver)
            {
                searchDType = DonationType.Silver;
            }
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (itemsList[i].Type == searchDType)
                {
                    if (itemsList[i].IsActive)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Linear search that returns the first item with the given StringID, or null when none
        /// matches.
        /// </summary>
        private PurchasableItem GetPurchasableItemByStringID(string stringId)
        {
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (itemsList[i].StringID == stringId)
                {
                    return itemsList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The parameter can raise the stored flag but never clear it. A call with true before
        /// initialization is remembered, and the later call from OnInitialized with false still
        /// sends. The message carries the current uiFullScreenSaleBankOffers list.
        /// </summary>
        public void SendEventuiFullScreenSaleBankOffers(bool _isNeedSendMessageUiFullScreenSaleBankOffers = false)
        {
            if (!isNeedSendMessageUiFullScreenSaleBankOffers)
            {
                isNeedSendMessageUiFullScreenSaleBankOffers = _isNeedSendMessageUiFullScreenSaleBankOffers;
            }

            if (isNeedSendMessageUiFullScreenSaleBankOffers && this.IsInitialized)
            {
                Event(Message.FullScreenSale, PSYTools.ToParam(uiFullScreenSaleBankOffers));
            }
        }

        /// <summary>
        /// Clears the static slot and removes every link that Start made, in both directions, so
        /// destroyed instances receive no more messages.
        /// </summary>
        private void OnDestroy()
        {
            DeleteInstance();
            StaticType.UI.RemoveSubscriber(this);
            StaticType.DataHandler.RemoveSubscriber(this);
            StaticType.SceneManager.RemoveSubscriber(this);
            RemoveSubscriber(StaticType.UI.Instance());
            RemoveSubscriber(StaticType.DataHandler.Instance());
        }
    }
}
