/*
 * The statistics panel of a player's card: rating, rank, time in battle and experience, one item
 * for each top figure (icon and value) and one line for each other figure (name and value).
 */
using System.Collections.Generic;

namespace RENRELOR
{
    public class PanelStat : ARController
    {
        private readonly List<ARController> items = new List<ARController>();

        protected override void OnSetup(PSYParams param)
        {
            IUIStatistics content = param.Get<IUIStatistics>(0, null, true);
            if (content == null)
            {
                return;
            }
            view.SetWidget("Rating", content.Rating.ToString(), false);
            view.SetWidget("Rank", content.RankStr, false);
            view.SetWidget("Time", PSYTools.GetTimeString(content.Time), false);
            if (content.Exp != null)
            {
                view.SetWidget("Exp", content.Exp.Percent, false);
            }

            for (int i = 0; i < items.Count; i++)
            {
                Destroy(items[i].gameObject);
            }
            items.Clear();
            AddItems(PSYItem.StatTopItem, content.StatisticItemsTop);
            AddItems(PSYItem.StatLine, content.StatisticItemsLines);
        }

        private void AddItems(PSYItem kind, List<IUIStatItem> stats)
        {
            if (stats == null)
            {
                return;
            }
            for (int i = 0; i < stats.Count; i++)
            {
                ARController item = AddChild(kind);
                item.view.index = i;
                item.view.SetWidget("Icon", ARGUETools.LoadSprite("Stat", "Stat_" + stats[i].Parameter, true), false);
                item.view.SetWidget("Text", "UI_Stat_" + stats[i].Parameter);
                item.view.SetWidget("Value", stats[i].ValueInt.ToString(), false);
                items.Add(item);
            }
        }
    }
}
