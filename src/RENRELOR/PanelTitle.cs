/*
 * A window's row of tabs. Set lays the tabs out: their names come from a list of strings or from
 * an enum type, each shown as the localization key "<prefix>_<name>" (or the name itself without a
 * prefix); a second list gives their icons, a list of numbers the tabs to leave out, and a number
 * the tab selected at first. A tab tapped becomes the selected one and the window hears of both, as
 * of a toggle's (OnChildSelect, then OnChildClick, with the tab's index). Setup with two lists of numbers shows a place and its
 * change on each tab (the rating tabs).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class PanelTitle : ARController
    {
        [SerializeField]
        private PSYItem tabItem = PSYItem.Tab;

        private readonly List<PSYController> tabs = new List<PSYController>();
        private int current;

        public override void Set(PSYParams param)
        {
            List<string> names = param.Get<List<string>>(0, null, true);
            List<string> icons = param.Get<List<string>>(1, null, true);
            Type enumType = param.Get<Type>(0, null, true);
            if (names == null && enumType != null)
            {
                names = PSYTools.EnumToStringList(enumType);
            }
            names = names ?? new List<string>();
            string prefix = param.Get<string>(0, null, true);
            List<int> excluded = param.Get<List<int>>(0, null, true) ?? new List<int>();

            for (int i = 0; i < names.Count; i++)
            {
                PSYController tab = i < tabs.Count ? tabs[i] : AddChild(tabItem);
                if (i >= tabs.Count)
                {
                    tabs.Add(tab);
                }
                tab.view.index = i;
                tab.gameObject.SetActive(!excluded.Contains(i));
                tab.view.SetWidget("Text", string.IsNullOrEmpty(prefix) ? names[i] : prefix + "_" + names[i]);
                if (icons != null && i < icons.Count)
                {
                    tab.view.SetWidget("Icon", ARGUETools.LoadSprite(icons[i], true));
                }
            }
            for (int i = names.Count; i < tabs.Count; i++)
            {
                tabs[i].gameObject.SetActive(false);
            }
            ChangeTab(param.Get<int>(0, null, true));
        }

        /// <summary>Selects the tab without telling the window.</summary>
        public void ChangeTab(int index)
        {
            current = index;
            for (int i = 0; i < tabs.Count; i++)
            {
                if (i == index)
                {
                    tabs[i].view.Select(false);
                }
                else
                {
                    tabs[i].view.Deselect(false);
                }
            }
        }

        protected override void OnSetup(PSYParams param)
        {
            List<int> places = param.Get<List<int>>(0, null, true);
            List<int> shifts = param.Get<List<int>>(1, null, true);
            if (places == null)
            {
                return;
            }
            for (int i = 0; i < tabs.Count && i < places.Count; i++)
            {
                tabs[i].view.SetWidget("Place", places[i] < 0 ? string.Empty : places[i].ToString(), false);
                int shift = shifts != null && i < shifts.Count ? shifts[i] : 0;
                tabs[i].view.SetWidget("Shift", shift == 0 ? string.Empty : (shift > 0 ? "+" : string.Empty) + shift, false);
            }
        }

        protected override void OnChildClick(PSYViewEventArgs e)
        {
            if (e.item == tabItem)
            {
                ChangeTab(e.index);
                OnChildSelect(e, true);
            }
            base.OnChildClick(e);
        }
    }
}
