/*
 * Drives a global map window that switches between six layouts, each enabling a different set of
 * panels and then filling them from an IUIGlobalMap. Init builds that data with the nested
 * UIGlobalMap class, fills the always-visible totals once, and picks a random starting layout.
 * Button clicks change the layout and refill it. SetLayout must always run before FillLayout,
 * because FillLayout fills only the panels whose views SetLayout left enabled. Per-zone panels
 * read currentZone, a single zone that is chosen at random on first use and then kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class WndGlobalMap : ARController
    {
        [SerializeField]
        private ARController gain;
        [SerializeField]
        private ARController tasks;
        [SerializeField]
        private ARController defend;
        [SerializeField]
        private ARController btnAttack;
        [SerializeField]
        private ARController btnTask;
        [SerializeField]
        private ARController btnTerritories;
        [SerializeField]
        private ARController reward;
        [SerializeField]
        private ARController terra;
        [SerializeField]
        private ARController taskPrefab;
        [SerializeField]
        private ARController gainPrefab;
        [SerializeField]
        private ARController buttonPrefab;
        [SerializeField]
        private ARController bonuses;
        [SerializeField]
        private ARController buttons;
        [SerializeField]
        private ARController panelBottom;
        [SerializeField]
        private ARController panelRight;
        [SerializeField]
        private RectTransform buttonsGrid;
        [SerializeField]
        private ARController allTerra;
        [SerializeField]
        private ARController[] rewards;


        private IUIGlobalMap data;
        private Layout layout;
        /// <summary>
        /// Panels that SetLayout toggles as one group. panelBottom, panelRight, allTerra,
        /// btnTerritories and rewards are not in it, so the Bonuses and terrain-list layouts leave
        /// them as they are.
        /// </summary>
        private List<ARController> allElements = new List<ARController>();
        /// <summary>
        /// Children created by FillLayout. They are killed and cleared before each rebuild so
        /// repeated layout changes do not stack rows.
        /// </summary>
        private List<ARController> gainItems = new List<ARController>();
        private List<ARController> taskItems = new List<ARController>();
        private List<ARController> buttonItems = new List<ARController>();

        /// <summary>
        /// Only the currentZone getter assigns this, so once a zone is chosen every later fill uses
        /// the same one.
        /// </summary>
        private IUIGMZone selectedZone;

        private IUIGMZone currentZone
        {
            get
            {
                // Picks a random index below Zones.Length on first access.
                if (selectedZone == null)
                    selectedZone = data.Zones[PSYTools.GetRandom(data.Zones.Length)];
                return selectedZone;
            }
        }

        protected override void Init()
        {
            // Data comes from the nested UIGlobalMap, whose values are fixed or random on each
            // open.
            data = new UIGlobalMap();
            allElements = new List<ARController>()
            {
                gain,
                tasks,
                defend,
                reward,
                terra,
                bonuses,
                buttons,
                btnTask,
                btnAttack
            };

            FillCommon();
            // The starting layout is any of the six Layout values, chosen at random.
            SetLayout(PSYTools.GetAtRandom(PSYTools.EnumToObjectList<Layout>(typeof(Layout))));
            FillLayout();
        }

        protected override void OnChildClick(PSYViewEventArgs e)
        {
            // Clicks from anything other than a Button are ignored.
            if (e.item != PSYItem.Button)
                return;
            switch (e.index)
            {
                // Indexes 0 and 2 both select Bonuses and 1 selects MyTerras. Any other button
                // index keeps the layout but still refills it below.
                case 0:
                    SetLayout(Layout.Bonuses);
                    break;
                case 1:
                    SetLayout(Layout.MyTerras);
                    break;
                case 2:
                    SetLayout(Layout.Bonuses);
                    break;
            }
            FillLayout();
        }

        private void FillCommon()
        {
            // Up to three TotalIncome entries fill rewards[0..2] in order. Further entries are not
            // shown, and a slot with no entry is disabled; for example, two entries show slots 0
            // and 1 and hide slot 2.
            if (data.TotalIncome.Length > 0)
            {
                rewards[0].view.Enable();
                rewards[0].view.SetWidget("Icon", ARGUETools.GetPriceIcon(data.TotalIncome[0].Type));
                rewards[0].view.SetWidget("Value", ARGUETools.CurrencyFormat(data.TotalIncome[0].Amount));
            }
            else
            {
                rewards[0].view.Disable();
            }

            if (data.TotalIncome.Length > 1)
            {
                rewards[1].view.Enable();
                rewards[1].view.SetWidget("Icon", ARGUETools.GetPriceIcon(data.TotalIncome[1].Type));
                rewards[1].view.SetWidget("Value", ARGUETools.CurrencyFormat(data.TotalIncome[1].Amount));
            }
            else
            {
                rewards[1].view.Disable();
            }

            if (data.TotalIncome.Length > 2)
            {
                rewards[2].view.Enable();
                rewards[2].view.SetWidget("Icon", ARGUETools.GetPriceIcon(data.TotalIncome[2].Type));
                rewards[2].view.SetWidget("Value", ARGUETools.CurrencyFormat(data.TotalIncome[2].Amount));
            }
            else
            {
                rewards[2].view.Disable();
            }

            panelBottom.view.SetWidget("Text2", data.TotalIncomePeriod.GetTimeString());

            // Counts owned zones for the territories button. With the eight random zones this is
            // between 0 and 8.
            int totalCount = 0;
            for (int i = 0; i < data.Zones.Length; i++)
            {
                if (data.Zones[i].IsMine)
                    totalCount++;
            }

            btnTerritories.view.SetWidget("Value", totalCount);
        }

        private void FillLayout()
        {
            switch (layout)
            {
                case Layout.Attack:
                case Layout.Owned:
                case Layout.Defend:
                    // Attack, Owned and Defend share one fixed title, while the other layouts use
                    // a key per layout.
                    panelRight.view.SetWidget("Title", "Region name");
                    break;
                case Layout.Bonuses:
                    panelRight.view.SetWidget("Title", "UI_GM_Bonuses");
                    break;
                case Layout.AllTerras:
                    panelRight.view.SetWidget("Title", "UI_GM_AllTerritories");
                    break;
                case Layout.MyTerras:
                    panelRight.view.SetWidget("Title", "UI_GM_MyTerritories");
                    break;
            }
            // The title sits at y -24 in every layout except AllTerras, where it moves to 6.
            panelRight.view.GetWidget("Title").SetYPos(layout != Layout.AllTerras ? -24 : 6);

            if (gain.view.isEnabled)
            {
                for (int i = 0; i < gainItems.Count; i++)
                {
                    gainItems[i].view.Kill();
                }
                gainItems.Clear();
                // Rows run down from y -30 in 40-unit steps, so the third daily entry (i = 2)
                // lands at -110.
                for (int i = 0; i < currentZone.Daily.Length; i++)
                {
                    ARController g = (ARController)gain.AddChild(gainPrefab);
                    gainItems.Add(g);
                    g.view.SetWidget("Icon", ARGUETools.GetPriceIcon(currentZone.Daily[i].Type));
                    g.view.SetWidget("Value", "+" + ARGUETools.CurrencyFormat(currentZone.Daily[i].Amount));
                    g.SetPosition(new Vector3(0, -30 - 40 * i, 0));
                }
            }

            if (terra.view.isEnabled)
            {
                // The same terra panel reads its text from the Defend key only in the Defend
                // layout; Attack and Owned use the Attack key.
                terra.view.SetWidget("Text", layout != Layout.Defend ? "UI_GM_AreaCount_Attack" : "UI_GM_AreaCount_Defend");
                terra.view.SetWidget("Value", currentZone.Territories.Current + "/" + currentZone.Territories.Max);
            }

            if (defend.view.isEnabled)
            {
                defend.view.SetWidget("AttackerIcon", currentZone.AttackerIcon);
                defend.view.SetWidget("Time", currentZone.DefendTime.GetTimeString());
            }

            if (tasks.view.isEnabled)
            {
                for (int i = 0; i < taskItems.Count; i++)
                {
                    taskItems[i].view.Kill();
                }
                taskItems.Clear();
                for (int i = 0; i < currentZone.Tasks.Length; i++)
                {
                    ARController g = (ARController)tasks.AddChild(taskPrefab);
                    taskItems.Add(g);
                    g.view.SetWidget("Text", currentZone.Tasks[i]);
                    g.SetPosition(new Vector3(0, -30 - 40 * i, 0));
                }
            }

            if (reward.view.isEnabled)
            {
                reward.view.SetWidget("Icon", ARGUETools.GetPriceIcon(currentZone.Reward.Type));
                reward.view.SetWidget("Value", ARGUETools.CurrencyFormat(currentZone.Reward.Amount));
            }

            if (buttons.view.isEnabled)
            {
                for (int i = 0; i < buttonItems.Count; i++)
                {
                    buttonItems[i].view.Kill();
                }
                buttonItems.Clear();
                // In MyTerras only zones with IsMine get a button. AllTerras lists every zone.
                for (int i = 0; i < data.Zones.Length; i++)
                {
                    if (layout == Layout.MyTerras && !data.Zones[i].IsMine)
                        continue;

                    ARController g = (ARController)buttons.AddChild(buttonPrefab, buttonsGrid);
                    // The index comes from the count of buttons already built, not from the zone
                    // index, so indexes stay contiguous when zones are skipped; owned zones 1 and
                    // 4 get indexes 0 and 1.
                    g.view.index = buttonItems.Count;
                    g.GetChild(0).view.SetWidget("Text", data.Zones[i].Name);
                    buttonItems.Add(g);

                }
            }
        }

        private void SetLayout(Layout layout)
        {
            this.layout = layout;
            PSYDebug.Log(PSYDebug.Source.Temp, "Leyout set to {0}", layout);
            // allTerra is outside allElements, so it is toggled here on its own and is visible
            // only in AllTerras.
            if (layout == Layout.AllTerras)
            {
                allTerra.view.Enable();
            }
            else
            {
                allTerra.view.Disable();
            }

            switch (layout)
            {
                // Defend shows gain, terra and defend plus the attack button at y 40. Tasks,
                // rewards, bonuses and the zone list are hidden.
                case Layout.Defend:
                    tasks.view.Disable();
                    btnTask.view.Disable();
                    reward.view.Disable();
                    bonuses.view.Disable();
                    buttons.view.Disable();
                    gain.view.Enable();
                    terra.view.Enable();
                    defend.view.Enable();
                    btnAttack.SetPosition(new Vector3(0, 40, 0));
                    btnAttack.view.Enable();
                    break;
                case Layout.Bonuses:
                    // Bonuses enables only the bonuses panel among allElements and disables the
                    // rest.
                    for (int i = 0; i < allElements.Count; i++)
                    {
                        if (allElements[i] == bonuses)
                        {
                            allElements[i].view.Enable();
                        }
                        else
                        {
                            allElements[i].view.Disable();
                        }
                    }
                    break;
                case Layout.MyTerras:
                case Layout.AllTerras:
                    // Both terrain-list layouts show only the zone button list.
                    for (int i = 0; i < allElements.Count; i++)
                    {
                        if (allElements[i] == buttons)
                        {
                            allElements[i].view.Enable();
                        }
                        else
                        {
                            allElements[i].view.Disable();
                        }
                    }
                    break;
                // Owned shows only gain and terra, with no attack button.
                case Layout.Owned:
                    tasks.view.Disable();
                    btnTask.view.Disable();
                    reward.view.Disable();
                    bonuses.view.Disable();
                    buttons.view.Disable();
                    defend.view.Disable();
                    btnAttack.view.Disable();
                    gain.view.Enable();
                    terra.view.Enable();
                    break;
                // Attack shows tasks and reward and puts the attack button higher, at y 410, than
                // the Defend layout does.
                case Layout.Attack:
                    bonuses.view.Disable();
                    buttons.view.Disable();
                    defend.view.Disable();
                    gain.view.Enable();
                    terra.view.Enable();
                    btnAttack.view.Enable();
                    btnAttack.SetPosition(new Vector3(0, 410, 0));
                    tasks.view.Enable();
                    reward.view.Enable();
                    btnTask.view.Enable();
                    break;
            }
        }

        /// <summary>
        /// The order of these values has no effect on behaviour in this window, since the starting
        /// layout is picked at random from all of them.
        /// </summary>
        private enum Layout
        {
            AllTerras,
            MyTerras,
            Bonuses,
            Attack,
            Owned,
            Defend,
        }

        private class UIGlobalMap : IUIGlobalMap
        {
            /// <summary>
            /// Builds eight zones. Each zone gets an owner flag from PSYTools._50x50(), the same
            /// two daily incomes, two task strings, a reward of 2 gold and null Bonuses.
            /// </summary>
            public UIGlobalMap()
            {
                MyIcon = ARGUETools.LoadSprite("Square_White");
                TotalIncomePeriod = 123313;
                TotalIncome = new[]
                {
                    new CurrencyValue(CurrencyType.Exp, 20),
                    new CurrencyValue(CurrencyType.Gold, 10),
                    new CurrencyValue(CurrencyType.Silver, 2000),
                };
                Zones = new IUIGMZone[8];
                for (int i = 0; i < 8; i++)
                {
                    UIGMZone z = new UIGMZone();
                    z.IsMine = PSYTools._50x50();
                    z.Name = "ZoneNema " + i;
                    z.Territories = new Clamper(4, 8);
                    z.Daily = new[]
                    {
                        new CurrencyValue(CurrencyType.Gold, 1),
                        new CurrencyValue(CurrencyType.Silver, 200),
                    };
                    z.OwnerIcon = ARGUETools.LoadSprite("Square_White");
                    z.AttackerIcon = ARGUETools.LoadSprite("Square_White");
                    // Each zone gets its own random defend time, which the Defend layout shows as
                    // a time string.
                    z.DefendTime = PSYTools.GetRandom(50000);
                    z.Tasks = new[]
                    {
                        "Task1",
                        "Task2",
                    };
                    z.Reward = new CurrencyValue(CurrencyType.Gold, 2);
                    z.Bonuses = null;
                    Zones[i] = z;
                }
            }

            public IUIGMZone[] Zones { get; set; }

            public CurrencyValue[] TotalIncome { get; set; }

            public Sprite MyIcon { get; set; }

            public int TotalIncomePeriod { get; set; }
        }

        private class UIGMZone : IUIGMZone
        {
            public bool IsMine { get; set; }

            public string Name { get; set; }

            public Clamper Territories { get; set; }

            public CurrencyValue[] Daily { get; set; }

            public Sprite OwnerIcon { get; set; }

            public Sprite AttackerIcon { get; set; }

            public int DefendTime { get; set; }

            public string[] Tasks { get; set; }

            public CurrencyValue Reward { get; set; }

            public IUIParameter[] Bonuses { get; set; }
        }
    }
}
