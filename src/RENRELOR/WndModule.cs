/*
 * Displays one unit module: its name and image, a row of level bars, and a buy button whose text,
 * price and fill follow the module's status. Init starts with the first entry of
 * ARGUEStatic.UnitModules, and a ModuleTypeSelected event switches to another entry. Each change,
 * and each ModuleBought event, runs UpdateUI, which rebuilds the bars if the level count changed,
 * recolours them and refreshes the button. While a module is in progress, a once-per-second update
 * refreshes the remaining time and the button's background fill.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class WndModule : ARController
    {
        public ARController level;
        public Color colorCurrent = Color.white;
        public Color colorNext = Color.white;
        public Color colorDefault = Color.white;

        public int maxBarSize = 48;
        public int maxBarSpacing = 12;
        public GameObject barPrefab;
        public ARController button;
        public ARController panel;

        /// <summary>
        /// Level count the current bars were built for; ReInitBars skips the rebuild while this
        /// still matches.
        /// </summary>
        private int lastBarsCount;
        private List<Image> bars = new List<Image>();

        private int spacing;
        private int barWidth;
        private IUIModule module;
        private PSYWidget buttonIcon;
        private PSYWidget buttonValue;

		protected override void Init()
        {
            buttonIcon = button.view.GetWidget("Icon");
            buttonValue = button.view.GetWidget("Value");
            module = ARGUEStatic.UnitModules[0];

            UpdateUI();
            EnableUpdate(true, false);
        }

        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            switch (e)
            {
                case PSYEvent.ModuleBought:
                    // A value of -1 skips the purchase sound.
                    if (sound != -1)
                        PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));

                    UpdateUI();
                    break;
                case PSYEvent.ModuleTypeSelected:
                    module = ARGUEStatic.UnitModules[param.Int];
                    UpdateUI();
                    break;
            }
        }

        protected override void OnChildMouseDown(PSYViewEventArgs e)
        {
            // Only presses on the button item send a BuyModule request, carrying the shown
            // module's type.
            if (e.item != PSYItem.Button)
                return;

            PSYGUI.Event(PSYEvent.BuyModule, PSYParams.New(module.Type));
        }

        protected override void UpdateEventHandler(PSYUpdateType type)
        {
            if (type == PSYUpdateType.Sec1)
            {
                //update UI progress bar
                if (module.Status == Status.InProgress)
                {
                    // Only the time text and background fill are refreshed each second; the text
                    // and price stay as UpdateButton last left them.
                    button.view.SetWidget("Time", PSYTools.GetTimeString((int)module.ProgressTime.Current, 2, true, true, false, true));
                    button.view.SetWidget("Background", 1.0f - module.ProgressTime.Percent);
                }
            }
        }

        private void ReInitBars()
        {
            if (lastBarsCount == module.LevelsAmount)
                return;

            // Old bar objects are destroyed before a new set is built for the new level count.
            for (int i = 0; i < bars.Count; i++)
            {
                Destroy(bars[i].gameObject);
            }
            bars.Clear();

            lastBarsCount = module.LevelsAmount;
            var side = (int)panel.GetComponent<RectTransform>().sizeDelta.x;
            // Divides the panel width into 5N+3 spacing units: N bars of 4 units, N-1 gaps of 1
            // unit, and 2 units of margin on each side. Example: width 500 with 5 levels gives
            // 500/28 = 17, capped to 12, so bars are 48 wide at x = 24, 84, 144, 204 and 264.
            spacing = Mathf.Min(maxBarSpacing, side / (5 * module.LevelsAmount + 3));
            barWidth = Mathf.Min(maxBarSize, spacing * 4);

            GameObject barInst = null;

            for (int i = 0; i < module.LevelsAmount; i++)
            {
                barInst = Instantiate<GameObject>(barPrefab);
                barInst.name = "Bar_" + i;
                barInst.GetComponent<RectTransform>().sizeDelta = new Vector2(barWidth, 20);
                // SetParent keeps the world transform, so the local scale is reset to one
                // afterwards. Width is measured on the panel, but the bars go under the level
                // controller.
                barInst.transform.SetParent(level.transform);
                barInst.transform.localScale = Vector3.one;
                barInst.transform.localPosition = new Vector3(spacing * 2 + i * (barWidth + spacing), -20, 0);

                bars.Add(barInst.GetComponent<Image>());
            }
        }

        private void UpdateUI()
        {
            ReInitBars();

            panel.view.SetWidget("Title", "UI_ModuleName_" + module.Name);
            panel.view.SetWidget("Image", ARGUETools.LoadSprite("Modules/Q2", "Module_" + module.Name));

            // Bars up to and including the current level use colorCurrent, the next one colorNext,
            // and the rest colorDefault. Example: current level 2 of 5 gives count 3, so bars 0-2
            // are current, bar 3 is next and bar 4 is default.
            int count = (int)module.CurrentLevel.Current + 1;
            for (int i = 0; i < count; i++)
            {
                bars[i].color = colorCurrent;
            }
            
            // Skipped at the top level, where every bar is already current.
            if (count < bars.Count)
                bars[count].color = colorNext;

            for (int i = count + 1; i < module.LevelsAmount; i++)
            {
                bars[i].color = colorDefault;
            }
            UpdateButton();
        }

        private void UpdateButton()
        {
            switch (module.Status)
            {
                case Status.Unlocked:
                    button.view.Enable(false);
                    button.view.SetWidget("Time", string.Empty);
                    button.view.SetWidget("Text", "UI_Buy");
                    ARGUETools.ShowPriceInfo(buttonIcon, buttonValue, module.CurrentPrice, string.Empty);
                    break;

                case Status.InProgress:
                    button.view.Enable(false);
                    button.view.SetWidget("Text", "UI_Delivery");
                    button.view.SetWidget("Value", PSYGUI.Localize("UI_Quicken") + " " + ARGUETools.CurrencyFormat(module.CurrentPrice.Amount));
                    button.view.SetWidget("Icon", ARGUETools.GetPriceIcon(module.CurrentPrice.Type));
                    break;

                case Status.Installed:
                    button.view.SetWidget("Text", string.Empty);
                    button.view.SetWidget("Time", string.Empty);
                    ARGUETools.ShowPriceInfo(buttonIcon, buttonValue, ARGUETools.EmptySprite, "UI_UpgradedMax");
                    button.view.Disable(false);
                    button.view.SetAnimationValue(PSYAnimationEvent.Open, 3, Vector4.zero);
                    button.view.SetAnimationValue(PSYAnimationEvent.Open, 4, Vector4.zero);
                    button.view.SetAnimationValue(PSYAnimationEvent.Open, 5, Vector4.zero);
                    break;
            }

            // Runs after the switch for every status, so these two widgets end as set here. There
            // is no time once installed, and the background is full except while in progress, when
            // it shrinks as progress grows.
            button.view.SetWidget("Time", module.Status != Status.Installed ? PSYTools.GetTimeString((int)module.ProgressTime.Current, 2, true, true, false, true) : string.Empty);
            button.view.SetWidget("Background", module.Status != Status.InProgress ? 1.0f : 1.0f - module.ProgressTime.Percent);
        }
    }
}
