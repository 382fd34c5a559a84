/*
 * Fills one daily-bonus card from an IUIDailyBonus: title, image, optional duration, description,
 * currency reward, and a button whose state and animation follow whether the day is current or
 * completed. SetParameters lays out parameter rows under itemsParent. It reuses rows from earlier
 * calls, stacks them by the number of lines each text wraps to, and kills rows left over.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace RENRELOR
{

    public class ItemDailyBonus : ARController
    {
        private IUIDailyBonus content;
        public ARController  button;
        public ARController  itemsParent;
        private List<ARController> items = new List<ARController>();

        /// <summary>
        /// True until the first SetParameters call ends; only rows built in that call get the
        /// opening delays.
        /// </summary>
        private bool firstSet = true;

        public float globalDelay = 0.6f;


        protected override void OnSetup(PSYParams param)
        {
            content = param.Get<IUIDailyBonus>(0, null);
            if (content == null)
                return;
            UpdateUI();
        }


        private void UpdateUI()
        {
            PSYDebug.Log(PSYDebug.Source.Temp, "SPRITE {0}", content.Sprite);
            view.SetWidget("Title", PSYGUI.Localize("UI_Day") + " " + content.ID);
            view.SetWidget("Image", content.Sprite);
            // A Time of zero or less leaves both the duration value and its label blank.
            view.SetWidget("Value", content.Time <= 0 ? string.Empty : PSYTools.GetTimeString(content.Time, 2, true, false, false, true, false));
            view.SetWidget("Time", content.Time <= 0 ? string.Empty : "UI_Duration");
            view.SetWidget("Description", content.Description);
            view.SetWidget("AwardValue", PSYTools.CurrencyFormat(content.Currency.Amount, false));

            view.SetWidget("AwardIcon", ARGUETools.LoadSprite("Money", "Money_" + content.Currency.Type));

            if (content.Current == true)
                button.view.Enable(false);
            else
                button.view.Disable(false);

            SetParameters(content.UIParameters);

            // Completed takes precedence: Custom1 for completed, Custom2 for a day that is not
            // current, Custom3 for the current day.
            if (content.Completed)
                button.view.PlayAnimation(PSYAnimationEvent.Custom1);
            else if (!content.Current)
                button.view.PlayAnimation(PSYAnimationEvent.Custom2);
            else
                button.view.PlayAnimation(PSYAnimationEvent.Custom3);
        }


        protected void SetParameters(List<IUIParameter> list)
        {
            if (list == null)
                return;

            ARController item = null;

            int i = 0; //index of child
            int a = 0; //Busy lines on second text

            // Each row sits at y = 165 - 47.5 * a, where a is the number of lines already used;
            // after rows of 1 and 2 lines, the third goes to 165 - 142.5 = 22.5. Reused rows move
            // there, while new rows start 40 lower and rise on Open.
            for (int c = 0; c < list.Count; c++)
            {
                if (items.Count > i)
                {
                    item = items[i];
                    item.view.SetAnimationValue(PSYAnimationEvent.Custom1, PSYAnimation.Type.Move, new Vector4(0, 165 - 47.5f * a));
                    item.view.PlayAnimation(PSYAnimationEvent.Custom1);
                }
                else
                {
                    item = (ARController) itemsParent.AddChild(PSYItem.ParameterDayBonus);
                    item.view.index = i;
                    item.SetPosition(new Vector3(0, 165 - 47.5f * a - 40), true);
                    item.view.SetAnimationValue(PSYAnimationEvent.Open, PSYAnimation.Type.Move, new Vector4(0, 165 - 47.5f * a));

                    item.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, firstSet ? globalDelay : 0);
                    item.view.SetAnimationIBDDelay(PSYAnimationEvent.Open, firstSet ? 0.1f : 0);

                    items.Add(item);
                }

                item.view.SetWidget("Text", "UI_Parameter_" + list[c].ParameterName);
                // DeltaPercent is a fraction truncated to a whole percent: 0.15 gives "+15%", -0.1
                // gives "-10%" and 0 gives "0%".
                item.view.SetWidget("Value", (list[c].DeltaPercent > 0 ? "+" : string.Empty) + (int)(list[c].DeltaPercent * 100) + "%");
                // Forces layout so the text generator's line count reflects the text just set.
                Canvas.ForceUpdateCanvases();
                var txtGen = item.view.GetWidget("Text").Text.cachedTextGenerator;
                a += txtGen.lineCount;
                i++;
            }

            // The container height matches the total line count at 47.5 per line.
            itemsParent.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 47.5f * a);

            // Leftover rows are removed from the end backwards, so RemoveAt keeps the remaining
            // indices valid.
            for (int i2 = items.Count - 1; i2 >= i; i2--)
            {
                items[i2].view.Kill();
                items.RemoveAt(i2);
            }
            firstSet = false;
        }
    }
}
