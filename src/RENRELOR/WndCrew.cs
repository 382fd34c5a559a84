/*
 * Shows crew training progress for the current unit: a progress bar with thumb and percentage, the
 * training time, a buy or quicken button, a parameter panel and bonus-level markers. UpdateUI
 * redraws everything from ARGUEStatic.CurrentUnitCrew on Init, on UnitHangarSelected and on
 * CrewUpdated. While the crew is upgrading, one-second updates refresh the countdown on the buy
 * button. A mouse-down on button 0 raises CrewTrainButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;

namespace RENRELOR
{
    public class WndCrew : ARController
    {
        public ARController bar;
        public ARController buttonBuy;
        public PanelParameters param;

        public Transform levelsParent;
        public ARController levelPrefab;

        private ICrew crew;
        /// <summary>
        /// Markers from the previous UpdateUI, destroyed before each rebuild so repeated calls do
        /// not stack them.
        /// </summary>
        private readonly List<ARController> levelMarkers = new List<ARController>();

        protected override void Init()
        {
            UpdateUI();
        }

        #region override

        /// <summary>
        /// The base handler is not called; BackNavigation only switches this window's events off.
        /// </summary>
        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            switch (e)
            {
                case PSYEvent.BackNavigation:
                    EnableEvents(false);
                    break;

                case PSYEvent.UnitHangarSelected:
                    UpdateUI();
                    break;

                case PSYEvent.CrewUpdated:
                    UpdateUI();
                    break;
            }
        }

        #endregion

        #region private methods

        private void UpdateUI()
        {
            crew = ARGUEStatic.CurrentUnitCrew;
            // With no crew, the window keeps whatever it last showed.
            if (crew == null)
                return;
            param.view.SetWidget("Title", ARGUEStatic.CurrentUnit.Name, false);

            bar.view.SetWidget("Bar", crew.Progress, false);
            // The delta bar previews the progress after one more boost step.
            bar.view.SetWidget("BarDelta", crew.Progress + crew.BoostStep, false);
            bar.view.SetWidget("Value", Mathf.RoundToInt(crew.Progress * 100) + "%", false);

            RectTransform rect = bar.view.GetWidget("Thumb").Transform.GetComponent<RectTransform>();
            // The thumb is pinned horizontally at the progress fraction; for example, 0.37 places
            // it 37% along the bar.
            rect.anchorMin = new Vector2(crew.Progress, rect.anchorMin.y);
            rect.anchorMax = new Vector2(crew.Progress, rect.anchorMax.y);

            // Shows progress after the boost and is empty when full; for example, progress 0.37
            // with a 0.1 step gives "47%".
            view.SetWidget("Value", crew.Progress != 1 ? Mathf.RoundToInt((crew.Progress + crew.BoostStep) * 100) + "%" : string.Empty , false);
            // Moves right 15 units for each digit beyond the first in the current percent: 5%
            // gives x = 205, 37% gives 220, and 100% gives 235. The time label moves by 7.5 per
            // digit in the same way.
            view.GetWidget("Value").SetPos(new Vector3(205 + (Mathf.RoundToInt(crew.Progress * 100).ToString().Length - 1) * 15, 0, 0), false);
            view.GetWidget("Time").SetPos(new Vector3(22.5f + (Mathf.RoundToInt(crew.Progress * 100).ToString().Length - 1) * 7.5f, view.GetWidget("Time").position.y, 0), false);
            // The time is shown only while the crew is neither full nor upgrading.
            view.SetWidget("Time", crew.Progress != 1 && !crew.IsUpgrading ? PSYGUI.Localize("UI_CrewTrainingTime", PSYTools.GetTimeString((int) crew.TrainingTime.Current)) : string.Empty, false);

            // A full crew hides the buy button; otherwise the button shows price and currency
            // icon, reads "UI_Quicken" with a countdown while upgrading, and reads "UI_Buy"
            // otherwise.
            if (crew.Progress == 1)
            {
                buttonBuy.view.Disable(false);
            }
            else
            {
                buttonBuy.view.Enable(false);
                buttonBuy.view.SetWidget("Value", ARGUETools.CurrencyFormat(crew.CurrentPrice.Amount), false);
                buttonBuy.view.SetWidget("Text", !crew.IsUpgrading ? "UI_Buy" : "UI_Quicken", false);
                buttonBuy.view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + crew.CurrentPrice.Type));
                buttonBuy.view.SetWidget("Time", !crew.IsUpgrading ? string.Empty : PSYTools.GetTimeString((int) crew.TrainingTime.Current),
                    false);
            }

            var parameters = crew.UIParameters;

            param.Setup(parameters.ToParam());

            var levels = crew.BonusLevels;

            foreach (var marker in levelMarkers)
            {
                if (marker != null) UnityEngine.Object.Destroy(marker.gameObject);
            }
            levelMarkers.Clear();

            foreach (var pair in levels)
            {
                ARController level = (ARController) AddChild(levelPrefab, levelsParent);
                levelMarkers.Add(level);
                // Each bonus level's key is a 0 to 1 fraction along the bar, and its marker sits
                // 40 units below it.
                level.GetComponent<RectTransform>().anchorMin = new Vector2(pair.Key, 0.5f);
                level.GetComponent<RectTransform>().anchorMax = new Vector2(pair.Key, 0.5f);
                level.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40);

                bool f;
                Sprite s = ARGUETools.LoadSprite("Parameters", "Param_" + pair.Value, out f);
                level.view.SetWidget("Icon", s, f);
            }
            // Per-update callbacks follow IsUpgrading, which drives the countdown in
            // UpdateEventHandler.
            EnableUpdate(crew.IsUpgrading, false);

        }

        protected override void UpdateEventHandler(PSYUpdateType type)
        {
            if (type != PSYUpdateType.Sec1) return;
            // Re-reads the crew from ARGUEStatic instead of using the cached field.
            buttonBuy.view.SetWidget("Time", PSYTools.GetTimeString((int)ARGUEStatic.CurrentUnitCrew.TrainingTime.Current), false);
        }

        /// <summary>
        /// Reacts on mouse down, not on click.
        /// </summary>
        protected override void OnChildMouseDown(PSYViewEventArgs e)
        {
            if (e.item != PSYItem.Button) return;
            switch (e.index)
            {
                case 0:
                    PSYGUI.Event(PSYEvent.CrewTrainButton);
                    break;
            }
        }

        #endregion
    }
}
