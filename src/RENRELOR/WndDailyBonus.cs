/*
 * Builds a horizontal strip of daily bonus items from the awards passed at setup, and scrolls it
 * so the current or selected day sits in the middle. OnSetup stores the days. Init creates one
 * item per day and remembers the current one. When the window's open animation ends, the strip
 * tweens to that day. Selecting a day's button with the joystick scrolls to that day's item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace RENRELOR {
	/// <summary>
	/// Daily bonus window.
	/// </summary>
	public class WndDailyBonus : ARController {

		/// <summary>
		/// Scroll grid.
		/// </summary>
		public Transform grid;

        /// <summary>
        /// Parent of days items.
        /// </summary>
        public ARController itemsParent;

        /// <summary>
        /// Scroll rect.
        /// </summary>
        public ScrollRect sRect;

        /// <summary>
        /// Days items.
        /// </summary>
        private List<ItemDailyBonus> items = new List<ItemDailyBonus>();

        /// <summary>
        /// Day rewards.
        /// </summary>
		private IUIDailyAwards content;

        /// <summary>
        /// The days.
        /// </summary>
        private List<IUIDailyBonus> days = new List<IUIDailyBonus>();

        /// <summary>
        /// The current day.
        /// </summary>
        private int current = -1;

        protected override void OnSetup(PSYParams param) {
            // When no awards are passed, days stays the empty list, so Init creates no items.
            content = param.Get<IUIDailyAwards>(0, null, true);
            if (content == null) {
                return;
            }
			days = content.Days;
		}

		protected override void Init() {
            ItemDailyBonus item = null;
            for (int i = 0; i < days.Count; i++) {
                item = (ItemDailyBonus)itemsParent.AddChild(PSYItem.DailyBonus, grid);
				// The view index is the day's position, which matches the order of days.
				item.view.index = i;
                item.Setup(PSYTools.ToParam(days[i]));
                item.button.OnJoySelect += OnItemSelect;
                items.Add(item);
                // current ends up as the last day flagged Current, and stays -1 if no day is
                // flagged.
                if (days[i].Current) {
                    current = i;
                }
            }
        }

        protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e) {
            if (cont.view == view && e == PSYAnimationEvent.Open) {
                // Runs only for this window's own Open animation; main is true because
                // items[current] is already the day item.
                ScrollTo(items[current], true);
            }
        }

        private void OnItemSelect(ARController item) {
            ScrollTo(item);
        }

		private void ScrollTo(ARController item, bool main = false) {
            if (!main) {
                // A select event comes from the button inside a day item, so the day item is found
                // three transforms up.
                item = item.transform.parent.parent.parent.GetComponent<ARController>();
            }
            float w = item.Rect.sizeDelta.x;
            float gridW = grid.GetComponent<RectTransform>().sizeDelta.x;
            float scrW = sRect.GetComponent<RectTransform>().rect.width;
            // center is the scroll offset that puts the item's midpoint at the middle of the
            // viewport; it is turned into a 0..1 normalized position and tweened over 0.3 seconds.
            float center = item.Rect.anchoredPosition.x + w * (0.5f - item.Rect.pivot.x) - scrW/2f;
            float np = 0f;
            if (center < 0) {
                np = 0;
            } else if(center > gridW - scrW / 2) {
                np = 1;
            } else {
                np = center / (gridW - scrW);
            }
			sRect.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(Mathf.Clamp01(np), 0.3f);
		}

		protected override void OnChildClick(PSYViewEventArgs e) {
			if (e.item == PSYItem.Button) {
                // Any Button child click leaves the window.
                ARGUEManager.NavigateBack();
			}
        }
    }

}
