/*
 * Shows a modal message box whose layout depends on the MessageBoxType passed in setup, and
 * reports the player's choice through a MessageBoxResult event. OnSetup reads the type and calls
 * SetCommonInfo for the title, message, button labels and price. It then adds extras for some
 * types, such as the loyalty image or the enlarged unit-sell layout. SetPrice stores the last
 * price it shows in cost, and OnChildClick reads it to pick a donation type when the box is
 * NotEnoughMoney. Init and the WindowOpened handler both move the window to the last sibling, so
 * it draws above other windows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class WndMessageBox : ARController
    {
        [SerializeField]
        public ARController main;
        
        [SerializeField]
        private ARController buttonAccept;

        [SerializeField]
        private ARController buttonCancel;

        [SerializeField]
        private ItemTankTree unitItem;

        [SerializeField]
        private ItemUpgrade moduleItem;

        [SerializeField]
        private Sprite blueSprite;

        [SoundMixerSelector(SoundMixer.UI)]
        public int soundNEM = -1;

        /// <summary>
        /// Holds the price last passed to SetPrice. When silver and gold are both shown, this ends
        /// up as the gold value because gold is set second.
        /// </summary>
        private CurrencyValue cost;
        private MessageBoxType type;

        protected override void Init()
        {
            // Unity draws later siblings on top, so the box covers windows that were opened before
            // it.
            transform.SetAsLastSibling();
        }

        protected override void OnSetup(PSYParams param)
        {
            type = param.Get<MessageBoxType>(0);
            
            // The unit item is only set up and opened in the UnitSell case.
            var panel = unitItem as ARController;
            switch (type)
            {
                case MessageBoxType.UnitMax:
                    SetCommonInfo(param, "+");
                    break;
                case MessageBoxType.Loyalty:
                    SetCommonInfo(param, "+");
                    main.view.SetWidget("Image", param.Get<Sprite>(0), true);
                    main.view.PlayAnimation(PSYAnimationEvent.Custom2);
                    break;
                case MessageBoxType.UnitSell:
                    SetCommonInfo(param, "+");
                    // Appends a true flag to the same parameters before they are handed to the
                    // unit item panel.
                    param.Add(true);

                    panel.view.Open(false);
                    panel.Setup(param);

                    // Enlarges the box to fit the unit panel. The Open animation values set below
                    // repeat the new background height of 470 and the message Y of -300.
                    main.Rect.sizeDelta = new Vector2(700, 550);
                    main.view.GetWidget("Background").SetSize(new Vector2(0, 470));
                    main.view.GetWidget("Message").SetPos(new Vector3(30, -300, 0));
                    main.view.SetAnimationValue(PSYAnimationEvent.Open, 7, new Vector4(700, 470, 0, 0));
                    main.view.SetAnimationValue(PSYAnimationEvent.Open, 9, new Vector4(0, -300, 0, 0));

                    main.view.PlayAnimation(PSYAnimationEvent.Custom1);
                    break;
                case MessageBoxType.NotEnoughMoney:
                    SetCommonInfo(param);
                    if (soundNEM != -1)
                        PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(soundNEM));

                    break;
                case MessageBoxType.BuySlot: //при увеличении количества слотов под юнитов
                case MessageBoxType.Quit:
                case MessageBoxType.QuitToHangar:
                case MessageBoxType.TankBought:
                default:
                    SetCommonInfo(param);

                    break;
            }
        }

        private void SetCommonInfo(PSYParams param, string prefix = "")
        {
            SetTitle(param.Get<string>(0));
            SetMessage(param.Get<string>(1));
            // Fewer than four strings means there is no cancel label, so the box becomes
            // single-button: accept is restyled, also answers Esc, and cancel is hidden.
            if (param.GetList<string>().Count < 4)
            {
                buttonAccept.view.PlayAnimation(PSYAnimationEvent.Custom1);
                buttonAccept.view.SetAnimationValue(PSYAnimationEvent.Open, 1, new Vector4(0, 70, 0, 0));
                buttonAccept.view.SetWidget("Background", blueSprite);
                buttonAccept.gamePadHotKeys.Add(ButtonKey.Esc);
                buttonCancel.gameObject.SetActive(false);
            }
            buttonAccept.view.SetWidget("Text", param.Get<string>(2));
            buttonCancel.view.SetWidget("Text", param.Get<string>(3));

            // A Currency bundle puts silver in price slot 1 and adds gold in slot 2 only when gold
            // is above zero. Otherwise a single CurrencyValue is shown, and with neither, no price
            // is shown.
            var currency = param.Get<Currency>(0);
            if (currency != null)
            {
                SetPrice(currency[CurrencyType.Silver], prefix, 1);
                if (currency[CurrencyType.Gold].Amount > 0)
                    SetPrice(currency[CurrencyType.Gold], prefix, 2);
            }
            else
            {
                var val = param.Get<CurrencyValue>(0);
                if (val == null)
                    return;

                PSYDebug.Log(PSYDebug.Source.Temp, "CurrencyValue {0}", val.Amount);
                SetPrice(val, prefix);
            }
        }

        private void SetPrice(CurrencyValue val, string prefix = "", int priceWidgetIndex = 1)
        {
            string priceValueString = "PriceValue_" + priceWidgetIndex;
            string priceTypeString = "PriceType_" + priceWidgetIndex;
            if (priceWidgetIndex == 2)
            {
                //нужно для двух валют. если валюта одна, то она будет по центру
                main.view.GetWidget("PriceValue_1").SetXPos(-80);
                main.view.SetAnimationValue(PSYAnimationEvent.Open, 10, new Vector4(-110, 200, 0, 0));
            }
            cost = val;
            // A zero price drops the prefix and recentres slot 1 at x 30, undoing the shift to -80
            // made for a second currency.
            if (val.Amount == 0)
            {
                prefix = string.Empty;

                main.view.GetWidget("PriceValue_1").SetXPos(30);
                main.view.SetAnimationValue(PSYAnimationEvent.Open, 10, new Vector4(0, 200, 0, 0));
            }
            main.view.EnableWidget(priceValueString);
            ARGUETools.ShowPriceInfo(main.view.GetWidget(priceTypeString), main.view.GetWidget(priceValueString), val, prefix);
        }

        private void SetMessage(string val) { main.view.SetWidget("Message", val); }

        private void SetTitle(string val) { main.view.SetWidget("Title", val); }

        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            if (e == PSYEvent.WindowOpened)
            {
                // Keeps the box on top when another window opens while it is shown.
                transform.SetAsLastSibling();
            }
        }

        protected override void OnChildClick(PSYViewEventArgs e)
        {
            var index = e.index;
            // Child index 1 reports a false result and index 2 a true one; both are tagged with
            // the box type.
            switch (index)
            {
                case 1:
                    PSYGUI.Event(PSYEvent.MessageBoxResult, PSYParams.New(type, false));
                    break;
                case 2:
                    var p = PSYParams.New(type, true);
                    if (type == MessageBoxType.NotEnoughMoney)
                    {
                        // Example: a box showing 500 silver and 20 gold has cost set to the gold
                        // value, so accepting adds DonationType.Gold.
                        switch (cost.Type)
                        {
                            case CurrencyType.Silver:
                                p.Add(DonationType.Silver);
                                break;
                            case CurrencyType.Gold:
                                p.Add(DonationType.Gold);
                                break;
                            case CurrencyType.Exp:
                                p.Set(false); //Нельзя купить EXP
                                break;
                        }
                    }
                    PSYGUI.Event(PSYEvent.MessageBoxResult, p);
                    break;
            }
        }

        public static void MB_QuitToHangar()
        {
            // Passing four strings gives a two-button box with both labels set.
            PSYGUI.Event(PSYEvent.MessageBox, PSYParams.New(MessageBoxType.QuitToHangar, "UI_MB_ToHangar_Title", "UI_MB_ToHangar_Text", "UI_OK", "UI_Cancel"));
        }
    }
}
