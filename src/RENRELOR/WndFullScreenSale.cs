/*
 * Shows a full-screen sale offer from the IUIFullScreenSale passed in at setup: the background,
 * the first description line, the price and an optional old price on the buy button, and a
 * countdown. OnSetup must run before Init, because Init reads the stored content and returns early
 * when it is null, which also leaves the timer off. After Init, each one-second update lowers the
 * stored time and redraws it. The buy button fires a bank purchase with the offer's StringID and
 * hides the window, and the exit button only hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace RENRELOR
{
    public class WndFullScreenSale : ARController
    {
        [SerializeField]
        private Text linePrefab;
        [SerializeField]
        private ARController buttonBuy;

        /// <summary>
        /// Set only in OnSetup, from parameter slot 0.
        /// </summary>
        private IUIFullScreenSale content;

        /// <summary>
        /// Seconds left, copied from content.Time in Init and lowered by one on each Sec1 update.
        /// </summary>
        private int time;

        protected override void OnSetup(PSYParams param)
        {
            content = param.Get<IUIFullScreenSale>(0);
        }

        protected override void Init()
        {
            if (content == null)
                return;
            view.SetWidget("Background", content.Sprite);
            // Only the first description entry is shown, and the line sits at (0, -360) in both
            // branches. A null description shows the literal text NULL and logs it.
            if (content.Description == null)
            {
                linePrefab.rectTransform.anchoredPosition = new Vector2(0, -360);
                linePrefab.text = "NULL";
                PSYDebug.Log(PSYDebug.Source.Temp, "IUIFullScreenSale.Description is NULL");
            }
            else
            {
                linePrefab.rectTransform.anchoredPosition = new Vector2(0, -360);
                linePrefab.text = content.Description[0];
            }
            if (content.Price == null)
            {
                buttonBuy.view.SetWidget("Value", "NULL");
                PSYDebug.Log(PSYDebug.Source.Temp, "IUIFullScreenSale.Price is NULL");
            }
            else
            {
                Sprite icon;
                // When a "Money_" sprite exists for the currency, the icon is shown and the
                // currency code is left out of the text; otherwise the code is appended after a
                // space.
                bool ok = ARGUETools.TryGetSprite("Money_" + content.Price.StringCurrency, out icon);

                // An amount whose default text contains a dot is written with two decimals (4.5
                // becomes "4.50"); any other amount goes through PSYTools.CurrencyFormat.
                buttonBuy.view.SetWidget("Value", (!content.Price.Amount.ToString().Contains(".") ? PSYTools.CurrencyFormat(content.Price.Amount) :
                     content.Price.Amount.ToString("#0.00")) + (ok ? string.Empty : " " + content.Price.StringCurrency));
                buttonBuy.view.SetWidget("Icon", icon);
                // With an icon the label moves 50 units left to make room for it; without one it
                // sits at 0.
                buttonBuy.view.GetWidget("Value").SetXPos(ok ? -50 : 0);
            }
            // The old price uses the same formatting and icon rule, with a 32-unit shift.
            // Open-animation values 4 to 6 are set only here, so they stay unset when there is no
            // old price.
            if (content.OldPrice != null)
            {
                Sprite icon;
                bool ok = ARGUETools.TryGetSprite("Money_" + content.OldPrice.StringCurrency, out icon);

                buttonBuy.view.SetWidget("OldValue", (!content.OldPrice.Amount.ToString().Contains(".") ? PSYTools.CurrencyFormat(content.OldPrice.Amount) :
                     content.OldPrice.Amount.ToString("#0.00")) + (ok ? string.Empty : " " + content.OldPrice.StringCurrency));
                buttonBuy.view.SetWidget("OldIcon", icon);
                buttonBuy.view.GetWidget("OldValue").SetXPos(ok ? -32 : 0);
                buttonBuy.view.SetAnimationValue(PSYAnimationEvent.Open, 4, new Vector4(1, 1, 1, 1));
                buttonBuy.view.SetAnimationValue(PSYAnimationEvent.Open, 5, new Vector4(1, 1, 1, 1));
                buttonBuy.view.SetAnimationValue(PSYAnimationEvent.Open, 6, new Vector4(1, 1, 1, 1));
                if (!ok)
                {
                    // Without an icon, the Cross widget's right offset x is set to zero and its y
                    // is kept.
                    buttonBuy.view.GetWidget("Cross").Rect.offsetMax = new Vector2(0, buttonBuy.view.GetWidget("Cross").Rect.offsetMax.y);
                }
            }
            // The countdown starts only after all widgets are filled, and only when content was
            // present.
            time = content.Time;
            view.SetWidget("Time", time.GetDigitTimeString(4, true, true));
            EnableUpdate();
        }

        protected override void UpdateEventHandler(PSYUpdateType type)
        {
            switch (type)
            {
                case PSYUpdateType.Sec1:
                    time--;
                    view.SetWidget("Time", time.GetDigitTimeString(4, true, true));
                    break;
            }
        }

        protected override void OnChildClick(PSYViewEventArgs e)
        {
            switch (e.index)
            {
                // Index 100 fires BankBuyProductId with the offer's StringID before hiding the
                // window.
                case 100://Купить
                    PSYGUI.Event(PSYEvent.BankBuyProductId, PSYParams.New(content.StringID));
                    PSYGUI.Hide(PSYWindow.FullScreenSale);
                    break;
                case 0://Выход
                    PSYGUI.Hide(PSYWindow.FullScreenSale);
                    break;
            }
        }
    }
}
