/*
 * Party-selection window with three side-by-side panels. Clicking a panel with index 0–2 updates
 * the description and tweens every panel's position, mask width and flag colour and position
 * toward the values in per-selection lookup tables, and slides the confirm button. Clicking the
 * button hides the window and sends the current index as a TankOwner. currentIndex starts at 0, so
 * clicking panel 0 first changes nothing. Running tweens are collected so that the next selection
 * kills them before starting new ones.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class WndPickParty : ARController
    {
        [SerializeField]
        private ARController button;
        [SerializeField]
        private List<RectTransform> items = new List<RectTransform>();
        [SerializeField]
        private List<RectTransform> masks = new List<RectTransform>();
        [SerializeField]
        private List<Image> flagsSprites = new List<Image>();
        /// <summary>
        /// Y anchor of the confirm button. OnResolutionChange raises it by 200 once when the Y
        /// resolution is clamped.
        /// </summary>
        [SerializeField]
        private int buttonPosY = -900;
        private int currentIndex;
        private bool buttonPosClamped;

        /// <summary>
        /// Keys 0–2 give, per selected index, the target X of each of the three items. Key 5 holds
        /// the button's target X for each selected index.
        /// </summary>
        private Dictionary<int, List<int>> positions = new Dictionary<int, List<int>>()
        {
            { 0, new List<int>() { -1153, 217, 833 } },
            { 1, new List<int>() { -1153, 28, 833 } },
            { 2, new List<int>() { -1153, -162, 833 } },
            { 5, new List<int>() { -600, -100, 500 } }
        };
        /// <summary>
        /// Flag X targets, indexed as flags[selected][target].
        /// </summary>
        private Dictionary<int, List<int>> flags = new Dictionary<int, List<int>>()
        {
            { 0, new List<int>() { -104, 696, 796 } },
            { 1, new List<int>() { -484, 696, 796 } },
            { 2, new List<int>() { -484, 316, 796 } },
        };
        /// <summary>
        /// Mask widths indexed as [selected][target]. For example, selecting 1 gives masks 0, 1 and
        /// 2 widths of 656, 954 and 600, widening the chosen panel.
        /// </summary>
        private Dictionary<int, List<int>> sizes = new Dictionary<int, List<int>>()
        {
            { 0, new List<int>() { 1008, 600, 600 } },
            { 1, new List<int>() { 656, 954, 600 } },
            { 2, new List<int>() { 656, 600, 956 } }
        };
        /// <summary>
        /// Holds every tween started by Animate; the next Animate call kills them first.
        /// </summary>
        private List<Tweener> tweens = new List<Tweener>();
        #region Override Methods
        protected override void OnResolutionChange(PSYResolutionParams param)
        {
            // buttonPosClamped limits the +200 shift to a single application across repeated
            // resolution changes.
            if (param.clampedY && !buttonPosClamped)
            {
                buttonPosClamped = true;
                buttonPosY += 200;
                button.Rect.anchoredPosition = new Vector2(button.Rect.anchoredPosition.x, buttonPosY);
            }
        }
        protected override void OnChildClick(PSYViewEventArgs e)
        {
            switch (e.item)
            {
                case PSYItem.PickParty:
                    {
                        // Clicking the panel that is already selected is ignored.
                        if (currentIndex != e.index)
                        {
                            view.SetWidget("Text", "UI_PickParty_Description_" + e.index, false);
                            Animate(e.index);
                            currentIndex = e.index;
                        }
                        break;
                    }
                case PSYItem.Button:
                    {
                        PSYGUI.Hide(PSYWindow.PickParty);
                        // The selected panel index is cast directly to TankOwner.
                        ARGUETools.DataRequest(DataKey.PickParty, DataType.UI, (TankOwner)currentIndex);
                        break;
                    }
            }
        }
        private void Animate(int index)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].Kill();
            }
            // Iterates exactly three panels, so items, masks, flagsSprites and every lookup row
            // need at least three entries.
            for (int i = 0; i < 3; i++)
            {
                Move(index, i);
                Size(index, i);
                Flag(index, i);
            }
            // Selecting 2 swaps the button to its Text3 content and disables it. The other
            // selections show Background and Text, enable it and set its Custom1 animation value.
            if (index == 2)
            {
                button.view.EnableWidget("Background", false);
                button.view.EnableWidget("Text", false);
                button.view.EnableWidget("Text3", true);
                button.view.Disable(false);
            }
            else
            {
                button.view.EnableWidget("Background", true);
                button.view.EnableWidget("Text", true);
                button.view.EnableWidget("Text3", false);
                button.view.Enable(false);
                button.view.SetAnimationValue(PSYAnimationEvent.Custom1, 1, new Vector4(1, 0, 0, 0));
            }
            button.view.PlayAnimation(PSYAnimationEvent.Custom1);

            // The button starts offset from its target, then tweens there. Index 0 starts at
            // -600-50+100 = -550 and moves to -600; index 2 starts at 500-50+0 = 450 and moves to
            // 500. Index 1 starts at -100, then shifts +50 if the previous selection was 2 and -50
            // otherwise, because currentIndex still holds the old value here.
            var pos = new Vector2(positions[5][index] + -50 + (2 - index) * 50, buttonPosY);
            if (index == 1)
            {
                pos += new Vector2(currentIndex == 2 ? 50 : -50, 0);
            }
            button.Rect.anchoredPosition = pos;
            // The tween keeps the button's current Y (buttonPosY) and animates only X, over 0.3 s.
            tweens.Add(
                DOTween.To(
                    () => { return button.Rect.anchoredPosition; },
                    x => button.Rect.anchoredPosition = x,
                    new Vector2(positions[5][index], button.Rect.anchoredPosition.y), 0.3f).SetEase(Ease.OutSine)
                );
        }
        private void Move(int selected, int target)
        {
            RectTransform rect = items[target];
            tweens.Add(
                DOTween.To(
                    () => { return rect.anchoredPosition; },
                    x => rect.anchoredPosition = x,
                    new Vector2(positions[selected][target], rect.anchoredPosition.y), 0.3f).SetEase(Ease.OutSine)
                );
        }
        private void Size(int selected, int target)
        {
            RectTransform rect = masks[target];
            tweens.Add(
                DOTween.To(
                    () => { return rect.sizeDelta; },
                    x => rect.sizeDelta = x,
                    new Vector2(sizes[selected][target], rect.sizeDelta.y), 0.3f).SetEase(Ease.OutSine)
                );
        }
        private void Flag(int selected, int target)
        {
            var flag = flagsSprites[target];
            var rect = flag.rectTransform;
            // The selected flag fades to white and the others to dark grey (79/255 per channel).
            tweens.Add(
                DOTween.To(
                    () => { return flag.color; },
                    x => flag.color = x,
                    selected != target ? new Color(79.0f / 255, 79.0f / 255, 79.0f / 255) : new Color(255.0f / 255, 255.0f / 255, 255.0f / 255), 0.3f).SetEase(Ease.OutSine)
                );
            tweens.Add(
                DOTween.To(
                    () => { return rect.anchoredPosition; },
                    x => rect.anchoredPosition = x,
                    new Vector2(flags[selected][target], rect.anchoredPosition.y), 0.3f).SetEase(Ease.OutSine)
                );
        }
        #endregion
    }
}
