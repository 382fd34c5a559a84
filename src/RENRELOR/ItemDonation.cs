/*
 * Renders one bank offer from an IUIBankItem and turns clicks into a purchase event. OnSetup first
 * sets the sale or stock ribbon; a switch on the donation type then adjusts title, icon and
 * ribbon, and the Units case overwrites the ribbon set earlier. Premium offers draw their day
 * count as one or two digit sprites. The price button shows the amount with either a currency icon
 * or the currency code as text.
 */
#region

using UnityEngine;

#endregion

namespace RENRELOR
{

    public class ItemDonation : ARController
    {
        public Sprite premiumBgr;

        public ARController button;
        public ARSpriteSheetAnimation arss;
        private DonationType tab;
        private IUIBankItem content;

        [SerializeField]
        private Sprite ribbonYellow;

        [SerializeField]
        private Sprite ribbonRed;

        [SerializeField]
        private ARController btnInfo;


        protected override void OnSetup(PSYParams param)
        {
            button.view.index = view.index;

            content = param.Get<IUIBankItem>(0, null);

            view.SetWidget("Text", string.Empty);

            if (content.Type != DonationType.Premium)
                view.SetWidget("Image", content.Sprite);

            // Sale and Stock each show the discount ribbon; the cross, gradient and button ribbon
            // appear only for Stock.
            view.EnableWidget("Discount", content.Sale || content.Stock);
            button.view.EnableWidget("Ribbon", content.Stock);
            view.EnableWidget("Cross", content.Stock);
            view.EnableWidget("GradientStock", content.Stock);

            // A sale shows the bonus amount and icon on a yellow ribbon. Stock, checked only when
            // there is no sale, shows the stock price and the bonus as a percent on a red ribbon,
            // so 0.25 reads "25%".
            if (content.Sale)
            {
                view.SetWidget("DiscountValue", PSYTools.CurrencyFormat(content.CurrencyBonusContent.Amount, false));
                view.SetWidget("DiscountIcon", ARGUETools.LoadSprite("Money", "Money_" + content.CurrencyBonusContent.Type));
                view.SetWidget("Discount", ribbonYellow);
            }
            else if (content.Stock)
            {
                // Premium stock text carries an added day count, so it is placed at -20 rather
                // than -90.
                view.GetWidget("Stock").SetXPos(content.Type == DonationType.Premium ? -20 : -90);
                view.SetWidget("Stock", PSYTools.CurrencyFormat(content.CurrencyStockPrice.Amount, false) + (content.Type != DonationType.Premium ? string.Empty : (" " + PSYTools.GetLocatizedDays(content.DurationDiff, false, true))));
                view.SetWidget("StockIcon", content.Type == DonationType.Premium ? ARGUETools.EmptySprite : ARGUETools.GetPriceIcon(content.CurrencyStockPrice.Type));
                view.SetWidget("DiscountValue", (int) (content.CurrencyBonusContent.Amount * 100) + "%");
                view.SetWidget("DiscountIcon", ARGUETools.EmptySprite);
                view.GetWidget("DiscountValue").SetXPos(8);
                view.SetWidget("Discount", ribbonRed);
            }

            view.EnableWidget("IconBig", content.Type == DonationType.Premium);
            view.EnableWidget("Icon", content.IsMoney);
            // The sprite sheet plays only for animated Premium offers.
            arss.Enable(content.Type == DonationType.Premium && content.Animated);

            switch (content.Type)
            {
                case DonationType.Units:
                    view.SetWidget("Discount", ribbonRed);
                    view.SetWidget("DiscountText", "UI_PremUnit_Sale");
                    view.SetWidget("DiscountValue", PSYTools.CurrencyFormat(content.CurrencyBonusContent.Amount, false));
                    view.SetWidget("DiscountIcon", ARGUETools.LoadSprite("Money", "Money_" + content.CurrencyBonusContent.Type));
                    view.EnableWidget("Cross2", true);
                    view.SetWidget("Title", content.Name);
                    view.EnableWidget("Icon", false);
                    break;

                case DonationType.Premium:
                    btnInfo.view.Open(false);
                    view.SetWidget("Title", PSYTools.GetLocatizedDays(content.VipSeconds, true, false));
                    string str1 = PSYTools.GetLocatizedDays(content.VipSeconds, true, false);
                    // Digits come from DurationDiff for stock offers, otherwise from the localized
                    // days text up to its first space, so "30 days" gives "30" and draws prem_3
                    // and prem_0. Only the first two characters are used. A single digit is
                    // centered and Value2 is hidden.
                    string str = content.Stock ? content.DurationDiff.ToString() : str1.Substring(0, str1.IndexOf(' '));
                    if (str.Length > 1)
                    {
                        view.SetWidget("Value1", ARGUETools.LoadSprite("prem_" + str[0], true), true);
                        view.SetWidget("Value2", ARGUETools.LoadSprite("prem_" + str[1], true), true);
                        view.EnableWidget("Value2", true);
                    }
                    else
                    {
                        view.GetWidget("Value1").SetXPos(0);
                        view.SetWidget("Value1", ARGUETools.LoadSprite("prem_" + str, true), true);
                        view.EnableWidget("Value2", false);
                    }
                    view.EnableWidget("Icon", false);

                    if (content.Animated)
                        view.GetWidget("Image").Image.sprite = null;
                    else
                        view.SetWidget("Image", premiumBgr);

                    break;
                default:
                    view.EnableWidget("Icon", true);
                    view.SetWidget("Title", ARGUETools.CurrencyFormat(content.CurrencyContent.Amount, false));
                    view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + content.CurrencyContent.Type));
                    break;
            }

            Sprite priceSprite = null;
            // The flag is true when a sprite named for the price currency exists. The icon is then
            // shown and the value shifts 32 left; otherwise the icon is null and the currency code
            // is appended as text.
            bool badCurrency = ARGUETools.TryGetSprite("Money_" + content.Price.StringCurrency, out priceSprite, false);
            // Amounts whose text contains a point get two decimals, so 4.5 becomes "4.50"; whole
            // amounts go through CurrencyFormat.
            button.view.SetWidget("Value", ((!content.Price.Amount.ToString().Contains(".")) ? ARGUETools.CurrencyFormat(content.Price.Amount, false) : content.Price.Amount.ToString("#0.00")) + (!badCurrency
                        ? " "+content.Price.StringCurrency
                        : string.Empty));
            button.view.SetWidget("Icon", priceSprite);
            button.view.GetWidget("Value").SetXPos(badCurrency ? -32 : 0);
        }


        protected override void OnChildClick(PSYViewEventArgs e)
        {
            // Child index 111 forwards the click to this view; every other child raises the buy
            // event with this offer's StringID.
            switch (e.index)
            {
                case 111:
                    view.Click();
                    break;
                default:
                    PSYGUI.Event(PSYEvent.BankBuyProductId, PSYParams.New(content.StringID));
                    break;
            }
        }
    }
}
