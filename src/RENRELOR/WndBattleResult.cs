/*
 * Shows the end-of-battle result window: three tabbed panels (team, personal, statistics) and a
 * top bar with the player's place. OnSetup hands the battle result to each panel, and ChangeTab
 * keeps exactly one panel from the panels list active. Button clicks lead back to the hangar, post
 * a screenshot, open the rank page or request premium bank items. Platform-specific init hides the
 * post button outside Steam and moves the close button on Steam.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using RENRELOR;

namespace RENRELOR
{
    public class WndBattleResult : ARController
    {
        public PanelTitle title;
        private ARController currentPanel;
        public PanelResultStat panelStat;
        public PanelResultPersonal panelPersonal;
        public PanelResultTeam panelTeam;
        public ARController panelTop;
        private IUIBattleResult stat;
        [SerializeField]
        private ARController buttonPost;
        [SerializeField]
        private ARController buttonClose;

        public List<ARController> panels = new List<ARController>();
        public int spacing = 20;
        public int itemSize = 320;
        private List<IUIPlayer> players = new List<IUIPlayer>();

        protected override void Init()
        {
            // Tab titles come from the BattleResultTab enum with tab 1 preselected, matching the
            // ChangeTab call that opens the personal panel first.
            title.Set(PSYParams.New(typeof(BattleResultTab), 1, "Result"));
            ChangeTab(1);
            // The post button shows the connected social platform's icon only when a service with
            // network info exists.
            if (StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService() != null && StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService().SocialNetworkInfo != null)
            buttonPost.view.SetWidget("Icon", ARGUETools.LoadSprite("Icon_Social_" + StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService().SocialNetworkInfo.Platform, true), true);

            // Both open animation steps start with an x value equal to the screen width.
            panelTop.view.SetAnimationValue(PSYAnimationEvent.Open, 0, new Vector4(Screen.width, 0, 0, 0));
            panelTop.view.SetAnimationValue(PSYAnimationEvent.Open, 1, new Vector4(Screen.width, 0, 0, 0));
        }

        protected override void InitSteam()
        {
            buttonClose.Rect.anchoredPosition = new Vector2(0, 40);
        }

        protected override void InitNonSteam()
        {
            buttonPost.view.Open(false);
        }

        protected override void OnSetup(PSYParams param)
        {
            stat = param.Get<IUIBattleResult>(0);
            players = stat.Players;
            panelTeam.Setup(players.ToParam());
            // The personal and statistics panels receive the full parameters, while the team panel
            // receives only the players list.
            panelPersonal.Setup(param);
            panelStat.Setup(param);
            panelTop.view.SetWidget("Value", stat.Place, false);
            // A place of 0 hides the place widget.
            panelTop.view.EnableWidget("Place", stat.Place != 0);
            panelTop.view.SetWidget("Title", "UI_BattleResult");
        }

        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
        }

        protected override void OnChildClick(PSYViewEventArgs e)
        {
            switch (e.item)
            {
                case PSYItem.Button:
                    switch (e.index)
                    {
                        case 0:
                            ARGUEManager.Layout(ARPage.Hangar);
                            break;
                        case 1:
                            PSYGUI.Event(PSYEvent.PlatformScreenshotPost, PSYParams.New(PSYWindow.Stat));
                            break;
                        case 11:// donation
                            ARGUETools.DataRequest(DataKey.GetBankItems, DataType.UI, DonationType.Premium, true);
                            break;
                    }
                    break;
                case PSYItem.Tab:
                    ChangeTab(e.index);
                    break;
                case PSYItem.Toggle:
                    // The rank page opens at the battle result's level, or at 0 before any result
                    // is set.
                    ARGUEManager.Layout(ARPage.Ranks, PSYParams.New(stat == null ? 0 : stat.Level));
                    break;
            }
        }

        private void ChangeTab(int tab)
        {
            // Indexes 0, 1 and 2 map to team, personal and statistics; any other index keeps the
            // previous panel.
            switch (tab)
            {
                case 0:
                    currentPanel = panelTeam;
                    break;
                case 1:
                    currentPanel = panelPersonal;
                    break;
                case 2:
                    currentPanel = panelStat;
                    break;
            }

            // Every other panel in the list is deactivated before the chosen one is activated, so
            // only one shows.
            for (int i = 0; i < panels.Count; i++)
                if (panels[i] != currentPanel)
                    panels[i].gameObject.SetActive(false);
            currentPanel.gameObject.SetActive(true);
        }
    }
}
