/*
 * Rank browser. Init builds one clickable item per entry of the main data's RanksInfo and clicks
 * the preselected rank. Clicking or joystick-selecting an item scrolls it into view; a click also
 * rebuilds the details panel with the title, chevron, experience bar and one line per award.
 * current comes from setup as a 1-based rank.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class WndRanks : ARController
    {
        [SerializeField]
        private Transform grid;
        [SerializeField]
        private ARController content;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private ARController scrollBar;
        [SerializeField]
        private ARController parameters;
        [SerializeField]
        private ARController linePrefab;
        [SerializeField]
        private List<int> groupPos = new List<int>();
        private IUIRanksInfo info;
        private int current = -1;

        private List<ARController> lines = new List<ARController>();
        private List<ARController> items = new List<ARController>();
        #region Override Methods
        protected override void Init()
        {
            // Places this window directly below PanelTop in sibling order, so the top panel draws
            // over it.
            transform.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.PanelTop) - 1);
            info = StaticType.MainData.Instance<IMainData>().RanksInfo;
            if (info == null)
            {
                return;
            }
            for (int i = 0; i < info.Items.Length; i++)
            {
                AddItem();
            }
            // current is -1 without setup, so Mathf.Max selects the first item.
            items[Mathf.Max(current, 0)].view.Click();

            if (!ARGUEManager.IsGamepad)
            {
                scrollBar.view.GetWidget("JoyFrame").SetScale(Vector2.zero, false);
            }
        }
        protected override void OnSetup(PSYParams param)
        {
            // param.Int is 1-based; for example, 3 makes current 2, highlighting the third item.
            current = param.Int - 1;
        }
        private void AddItem()
        {
            var item = (ARController)content.AddChild(PSYItem.Rank, grid);
            var index = items.Count;
            item.view.index = index;
            // Item 0 uses sprite Chevron_1 and name UI_NameRank_0, the same ID and ID+1 pairing
            // that ShowRank uses.
            item.view.SetWidget("Image", ARGUETools.LoadSprite("Chevron_" + (index + 1)), false);
            item.view.SetWidget("Text", "UI_NameRank_" + (index), false);
            if (index == current)
            {
                item.view.PlayAnimation(PSYAnimationEvent.Custom1);
            }
            item.OnJoySelect += OnItemSelect;
            items.Add(item);
        }
        private void OnItemSelect(ARController item)
        {
            ScrollTo(item);
        }
        private void ScrollTo(ARController item)
        {
            // Despite its name, this holds the grid's height (sizeDelta.y).
            var width = grid.GetComponent<RectTransform>().sizeDelta.y;
            var squareMaskHeight = 960f;
            // Maps the item's Y to a normalized scroll position. With a grid height of 2000 and a
            // mask of 960, an item at -1000 gives grid_scroll -520 and target 1 + (-520)/1040 =
            // 0.5. Positive values pin to the top (1); values below -1520 pin to the bottom (0).
            var grid_scroll = item.Rect.anchoredPosition.y + squareMaskHeight / 2;
            var target = 0f;
            if (grid_scroll > 0)
            {
                target = 1.0f;
            }
            else if (grid_scroll < -width + squareMaskHeight / 2)
            {
                target = 0;
            }
            else
            {
                target = 1 + grid_scroll / (width - squareMaskHeight);
            }
            scrollRect.DOVerticalNormalizedPos(Mathf.Clamp01(target), 0.3f);
        }
        protected override void OnChildClick(PSYViewEventArgs e)
        {
            ShowRank(info.Items[e.index]);
            ScrollTo((ARController)e.controller);
        }
        private void ShowRank(IUIRankInfo rank)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                // Destroys the previous rank's award lines before the new ones are built.
                lines[i].view.Kill();
            }
            lines.Clear();
            parameters.view.SetWidget("Title", "UI_NameRank_" + rank.ID, false);
            parameters.view.SetWidget("Chevron", ARGUETools.LoadSprite("Chevron_" + (rank.ID + 1)), false);
            // When Exp is null, the experience widgets keep whatever the previously shown rank
            // set.
            if (rank.Exp != null)
            {
                if (rank.Exp.Current == rank.Exp.Max)
                {
                    parameters.view.SetWidget("Exp", "UI_RankAquired", false);
                    parameters.view.SetWidget("Bar", 1f, false);
                }
                else
                {
                    parameters.view.SetWidget("Exp", string.Empty, false);
                    parameters.view.SetWidget("Bar", rank.Exp.Percent, false);
                }
            }
            for (int i = 0; i < rank.Awards.Length; i++)
            {
                var line = (ARController)parameters.AddChild(linePrefab, null);
                lines.Add(line);
                // Award lines are stacked 45 units apart, starting at groupPos[0].
                line.Rect.anchoredPosition = new Vector2(0, groupPos[0] - 45 * i);
                line.view.SetWidget("Text", "UI_" + rank.Awards[i].Type, false);
                line.view.SetWidget("Value", ARGUETools.CurrencyFormat(rank.Awards[i].Amount), false);
                line.view.SetWidget("Icon", ARGUETools.GetPriceIcon(rank.Awards[i].Type), false);
            }
            parameters.view.EnableWidget("TitleLine2", false);
        }
        #endregion
    }
}
