/*
 * Shows purchasable bank items in tabs by donation type, one item per entry of the selected tab,
 * with a side panel listing the extra parameters of Premium items. Init works out which tabs have
 * items, fills the title bar and builds the first tab. ChangeTab rebuilds the grid from
 * GetTabList, and list keeps the entries so click indices map back to bank items. When a full
 * screen sale exists and the Actions tab is present, per-second updates refresh that tab's timer,
 * and its two custom animations are chained into a loop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace RENRELOR {
	/// <summary>
	/// Donation window.
	/// </summary>
	public class WndDonation : ARController {

		/// <summary>
		/// Scroll grid.
		/// </summary>
		public Transform grid;

		/// <summary>
		/// Parent controller that creates the donation items under grid.
		/// </summary>
		public ARController content;

        /// <summary>
        /// Tabs bar.
        /// </summary>
        public PanelTitle title;

        /// <summary>
        /// Description of additional parameters.
        /// </summary>
        public ARController parameters;

        /// <summary>
        /// Scroll rect.
        /// </summary>
        public ScrollRect scrollRect;

        public List<bool> premium = new List<bool>();

        public List<string> actions = new List<string>();

        /// <summary>
        /// The current type.
        /// </summary>
        private DonationType currentTab;

        /// <summary>
        /// Anim sprite.
        /// </summary>
        public Sprite premAnim;

        /// <summary>
        /// Donation items.
        /// </summary>
        private List<ItemDonation> items = new List<ItemDonation>();

        /// <summary>
        /// First setup flag.
        /// </summary>
        private bool first = true;

        /// <summary>
        /// Tab types.
        /// </summary>
        private List<DonationType> types = new List<DonationType>();

        /// <summary>
        /// Source bank items.
        /// </summary>
        private IUIBankItem[] source;

        /// <summary>
        /// Discount bank items.
        /// </summary>
        private IUIBankItem[] sourceDiscount;

        /// <summary>
        /// Grid group.
        /// </summary>
		public GridLayoutGroup group;

		/// <summary>
		/// Items of the current tab.
		/// </summary>
		private IUIBankItem[] list;

		/// <summary>
		/// The current index.
		/// </summary>
		private int currentIndex = -1;

        /// <summary>
        /// FFS mode on next update flag.
        /// </summary>
        private bool setFFSModeOnUpdate;

        /// <summary>
        /// Lines in parameters.
        /// </summary>
        private List<Transform> lines = new List<Transform>();

        /// <summary>
        /// Parameter line prefab.
        /// </summary>
        [SerializeField]
        private Text linePrefab;

        protected override void Init() {
            List<int> exc = new List<int>();
            // The Steam branch keeps only the Premium tab; otherwise tabs with no active items are
            // dropped.
            types = PSYTools.EnumToObjectList<DonationType>(typeof(DonationType));
            if (ExtensionMethods.Instance<IUI>(StaticType.UI).IsSteam) {
                types = new List<DonationType> { DonationType.Premium };
                title.Set(PSYParams.New(new object[]{
                    "DonationType",
                    PSYTools.EnumToStringList(typeof(DonationType)).Where(x => x == "Premium").ToList()
                }));
            } else {
                // Walks backwards so that removing an entry does not shift entries still to be
                // visited; exc records the removed positions.
                for (int i = types.Count - 1; i >= 0; i--) {
                    if (GetTabList(types[i]).Length == 0) {
                        exc.Add(i);
                        types.Remove(types[i]);
                    }
                }
                // exc holds list positions, and this check compares them with currentTab's integer
                // value; on a match, the first remaining type that is not in exc becomes the tab.
                if (exc.Contains((int)currentTab)) {
                    for (int i = 0; i < types.Count; i++) {
                        if (!exc.Contains((int)types[i])) {
                            currentTab = types[i];
                            break;
                        }
                    }
                }
                // t1 and t2 are two key lists per tab, prefixed "Donation_" and "DonationType_",
                // passed to the title with the selected tab's position.
                List<string> t1 = new List<string>();
                for (int i = 0; i < types.Count; i++) {
                    t1.Add("Donation_" + types[i].ToString());
                }
                List<string> t2 = new List<string>();
                for (int i = 0; i < types.Count; i++) {
                    t2.Add("DonationType_" + types[i].ToString());
                }
                title.Set(PSYParams.New(new object[] {
                    t1, t2,
                    types.IndexOf(currentTab)
                }));
            }
            // Defers the start of the promo tab animation to the first one-second update.
            if (StaticContainer.UI.FullScreenSale != null && types.Contains(DonationType.Actions)) {
                setFFSModeOnUpdate = true;
            }
            // Not forced, but first is still true, so the grid is built even when the tab is
            // unchanged.
            ChangeTab(currentTab, false);
            EnableUpdate(true);
        }

		protected override void OnSetup(PSYParams param) {
            // Before Init, this only stores the requested tab for Init; after setup, it also
            // rebuilds the grid and moves the title to that tab.
            if (param.Contains<DonationType>(true)) {
				currentTab = param.Get<DonationType>(0, null, true);
            }
            if (setup) {
                ChangeTab(currentTab, true);
                title.ChangeTab(types.IndexOf(currentTab));
            }
        }

        private IUIBankItem[] GetTabList(DonationType tab) {
			// The bank arrays are read again on every call, so each rebuild sees current items;
			// null and inactive entries are skipped.
			source = ExtensionMethods.Instance<IBank>(StaticType.Bank).Items;
            sourceDiscount = ExtensionMethods.Instance<IBank>(StaticType.Bank).SaleItems;
            switch (tab) {
                case DonationType.Actions:
					return sourceDiscount.Where(x => x != null && x.IsActive).ToArray();
                default: 
					return source.Where(x => x != null && x.Type == tab && x.IsActive).ToArray();
            }
        }

        private void AddItem(IUIBankItem content) {
            ItemDonation item = (ItemDonation)this.content.AddChild(PSYItem.Donation, grid);
            // The view index equals the item's position, which is also its index in list, so
            // OnChildClick can read list[e.index].
            item.view.index = items.Count;
            item.Setup(PSYParams.New(new object[] { content }));
            items.Add(item);
            item.button.OnJoySelect += OnItemSelect;
        }

        private void OnItemSelect(ARController item) {
            ScrollTo(item);
        }

        private void ScrollTo(ARController item) {
            // A select event comes from a button whose parent is the donation item.
            item = item.transform.parent.GetComponent<ARController>();
            float w = item.Rect.sizeDelta.x;
            float gridW = grid.GetComponent<RectTransform>().sizeDelta.x;
            float scrW = scrollRect.GetComponent<RectTransform>().sizeDelta.x;
            // Example: an item at x 500, width 200, pivot 0, in a 400 wide viewport gives center
            // 500 + 100 - 200 = 400; with gridW 1200 that is not above 1000, so np = 400 / 800 =
            // 0.5.
            float center = item.Rect.anchoredPosition.x + w * (0.5f - item.Rect.pivot.x) - scrW/2f;
            float np = 0f;
            if (center < 0) {
                np = 0;
            } else if(center > gridW - scrW / 2) {
                np = 1;
            } else {
                np = center / (gridW - scrW);
            }
            scrollRect.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(Mathf.Clamp01(np), 0.3f);
        }

        protected override void OnChildClick(PSYViewEventArgs e) {
            switch (e.item){
                case PSYItem.Donation:
                    // The panel is rebuilt only for a different item, or when it was closed;
                    // clicking the same item while it is open does nothing.
                    if (currentIndex != e.index || !parameters.view.isOpened) {
                        for (int i = 0; i < lines.Count; i++) {
                            Destroy(lines[i].gameObject);
                        }
                        lines.Clear();
                        currentIndex = e.index;
                        // Only Premium items open the panel; for other items the old lines are
                        // still cleared.
                        if (list[e.index].Type == DonationType.Premium) {
                            parameters.view.Open(false);
                            parameters.view.SetWidget("Title", list[e.index].DonationInfoTitle);
                            int lineC = 0;
                            for (int i = 0; i < list[e.index].DonationInfoDescription.Length; i++) {
                                Text line = Object.Instantiate(linePrefab, parameters.transform);
                                lines.Add(line.transform);
                                string res = PSYGUI.Localize(list[e.index].DonationInfoDescription[i]);
                                TextGenerationSettings settings = line.GetGenerationSettings(line.rectTransform.sizeDelta);
                                // Measures the localized line's preferred single-line width so the
                                // following lines can be placed below any wrapped rows.
                                int w = (int)line.cachedTextGenerator.GetPreferredWidth(res, settings);
                                line.text = res;
                                line.rectTransform.anchoredPosition = new Vector2(linePrefab.rectTransform.anchoredPosition.x, -130 - (lineC * 60));
                                // Each line takes floor(w / (640 / scale)) + 1 rows of 60 units;
                                // with scale 1, a 900 wide line takes 2 rows, so the next line
                                // goes at -130 - 120 = -250.
                                lineC += (int)(w / (640f / PSYGUI.ResolutionScale)) + 1;
                            }
                        }
                    }
                    break;
                default:
                    switch (e.index) {
                        // A child with index 100 closes the parameters panel.
                        case 100:
                            parameters.view.Close(false);
                            break;
                    }
                    break;
            }
        }

        protected override void OnChildSelect(PSYViewEventArgs e, bool selected) {
            if (!selected) {
                return;
            }
            switch (e.item) {
                case PSYItem.Tab:
                    // e.index is a position in the filtered types list, not an enum value.
                    ChangeTab(types[e.index]);
                    break;
                default: 
                    break;
            }
        }

        public override void PSYEventHandler(PSYEvent e, PSYParams param) { 
            switch (e) {
                case PSYEvent.FullScreenSale:
                    // Per-second updates run only while a sale exists and the Actions tab is
                    // shown.
                    SetFSSMode(StaticContainer.UI.FullScreenSale != null && types.Contains(DonationType.Actions));
                    break;
                case PSYEvent.UnitBought:
                    // Forced so the grid is rebuilt even though the tab is unchanged, since active
                    // items may differ after a purchase.
                    ChangeTab(currentTab, true);
                    break;
            }
        }

        private void SetFSSMode(bool on) {
            EnableUpdate(on);
            PSYDebug.Log(PSYDebug.Source.Temp, "DONATION FSS MODE {0} {1}", on, title.Children.Count);
        }

        protected override void UpdateEventHandler(PSYUpdateType type) {
            switch (type) {
                case PSYUpdateType.Sec1:
                    if (!types.Contains(DonationType.Actions)) {
                        break;
                    }
                    // The Actions tab is found by its position in types and shows the remaining
                    // sale time.
                    PSYController promo = title.GetChild(PSYItem.Tab, types.IndexOf(DonationType.Actions));
                    promo.view.SetWidget("Time", PSYTools.GetDigitTimeString(StaticContainer.UI.FullScreenSaleMinTime, 4, true, true));
                    if (setFFSModeOnUpdate) {
                        setFFSModeOnUpdate = false;
						// Runs once; the Custom1 and Custom2 handlers below then keep the
						// animation looping.
						promo.view.PlayAnimation(PSYAnimationEvent.Custom1);
                        promo.view.superposition = PSYSuperposition.Merge;
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e) {
            // Reacts only to the Actions tab's view; each custom animation starts the other when
            // it completes.
            if (types.Contains(DonationType.Actions) && cont.view == title.GetChild(PSYItem.Tab, types.IndexOf(DonationType.Actions)).view) {
                switch (e) {
                    case PSYAnimationEvent.Custom1:
						cont.view.PlayAnimation(PSYAnimationEvent.Custom2);
                        break;
                    case PSYAnimationEvent.Custom2:
						cont.view.PlayAnimation(PSYAnimationEvent.Custom1);
                        break;
                    default: 
                        break;
                }
            }
        }

        private void ChangeTab(DonationType tab, bool force = false) {
            if (tab != DonationType.Premium) {
                // Closes the panel even when the tab is unchanged and no rebuild follows.
                parameters.view.Close(false);
            }
            // Skips the rebuild for the same tab unless forced or on the first call.
            if (!force && !first &&  tab == currentTab) {
                return;
            }
            first = false;
			currentTab = tab;
            list = GetTabList(tab);
            for (int i = 0; i < items.Count; i++) {
                items[i].view.Kill();
            }
            items.Clear();
            for (int i = 0; i < list.Length; i++) {
                AddItem(list[i]);
            }
			// With three items or fewer, the grid is centred: pivot x 0.5 placed at half the
			// reference width; otherwise it is left aligned at 0.
			group.GetComponent<RectTransform>().pivot = new Vector2(list.Length <= 3 ? 0.5f : 0, 1);
            // When clampedY is set, the width is the screen width scaled to the reference height,
            // for example 1920 * 720 / 1080 = 1280, which places the grid at 640.
            group.GetComponent<RectTransform>().anchoredPosition = new Vector2(list.Length <= 3 ? (!PSYGUI.ResolutionParameters.clampedY ?
                                                                        PSYGUI.ReferencedScaledResolution.x : 
                                                                        Screen.width * PSYGUI.ReferencedScaledResolution.y / Screen.height) / 2f : 0f, 0);
        }
    }

}
