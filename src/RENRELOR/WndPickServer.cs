/*
 * Lists the servers supplied in setup as clickable rows. Each second it refreshes each row's ping,
 * colour and active state, and on each Micro100 tick it turns the spinner on inactive rows. A
 * click moves the checker, plays Custom1 and blocks further clicks. When Custom1 finishes, the
 * window broadcasts ServerPicked with the picked index and whether a Settings window exists, then
 * hides. Return or Space clicks the row last reached through joystick selection. OnSetup must run
 * before Init, which iterates the servers array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class WndPickServer : ARController
    {
        public float itemHeight;
        public List<Color> colors = new List<Color>();
        /// <summary>
        /// Parallel to servers by index; the Sec1 branch updates items[i] from servers[i].
        /// </summary>
        private List<ARController> items = new List<ARController>();
        private IUIServer[] servers;
        private int current;
        /// <summary>
        /// Stays -1 until a row is clicked.
        /// </summary>
        private int picked = -1;
        /// <summary>
        /// Cleared after the first click, so the window accepts only one pick.
        /// </summary>
        private bool enabled = true;
        #region Override Methods
        protected override void OnSetup(PSYParams param)
        {
            servers = param.Get<IUIServer[]>(0);
        }
        protected override void UpdateEventHandler(PSYUpdateType type)
        {
            switch (type)
            {
                case PSYUpdateType.Micro100:
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            // Only disabled rows spin, turning -40 degrees around Z per tick.
                            if (!items[i].view.isEnabled)
                            {
                                items[i].view.GetWidget("Spinner").SetRot(new Vector3(0, 0, -40), true);
                            }
                        }
                        break;
                    }
                case PSYUpdateType.Sec1:
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            items[i].view.SetWidget("Ping", servers[i].Ping + "ms", false);
                            items[i].view.SetWidget("IconIn", servers[i].Color, false);
                            // Enable and Disable are called only when the server's active state
                            // differs from the row's, so unchanged rows are left alone.
                            if (servers[i].Active && !items[i].view.isEnabled)
                            {
                                items[i].view.Enable(false);
                            }
                            else if (!servers[i].Active && items[i].view.isEnabled)
                            {
                                items[i].view.Disable(false);
                            }
                        }
                        break;
                    }
            }
        }
        protected override void Init()
        {
            EnableUpdate(true, false);
            ARController item = null;
            IUIServer server = null;
            for (int i = 0; i < servers.Length; i++)
            {
                server = servers[i];
                item = (ARController)AddChild(PSYItem.PickServer, null);
                // Rows are stacked downward from y = 630 by their own height; with a height of
                // 100, row 2 sits at 430.
                itemHeight = item.Rect.sizeDelta.y;
                item.view.index = i;
                items.Add(item);
                item.SetPosition(new Vector3(0, 630 - itemHeight * i, 0), false);
                item.view.SetWidget("Text", server.Name, false);
                item.view.SetWidget("IconIn", server.Color, false);
                item.view.SetWidget("Ping", server.Ping + "ms", false);
                item.OnJoySelect += OnItemSelect;
                if (server.Active)
                {
                    item.view.Enable(false);
                }
                if (server.Current)
                {
                    // Marks the current server by placing the checker at x 630, ten units above
                    // its row's Y.
                    view.GetWidget("Checker").SetPos(new Vector3(630, 620 - itemHeight * i, 0), false);
                }
            }
            // With no servers there are no rows to select and itemHeight is not reread.
            if (items.Count == 0)
            {
                return;
            }
            if (ARGUEManager.IsGamepad)
            {
                items[0].GetComponent<UnityEngine.UI.Selectable>().Select();
            }
            itemHeight = items[0].Rect.sizeDelta.y;
        }
        private void OnItemSelect(ARController item)
        {
            current = item.view.index;
        }
        private void Update()
        {
            if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) && items.Count > 0)
            {
                // current defaults to 0, so without any joystick selection the keys click the
                // first row.
                items[current].view.Click();
            }
        }
        protected override void OnChildClick(PSYViewEventArgs e)
        {
            if (!enabled)
            {
                return;
            }
            picked = e.index;
            // Moves the checker to x -330 at the picked row's offset; for example, row 2 with
            // height 100 gives y = 420.
            view.GetWidget("Checker").SetPos(new Vector3(-330, 620 - itemHeight * picked, 0), false);
            view.PlayAnimation(PSYAnimationEvent.Custom1);
            enabled = false;
        }
        protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
        {
            if (cont.view == view && e == PSYAnimationEvent.Custom1)
            {
                PSYGUI.Event(PSYEvent.ServerPicked, PSYParams.New(picked, PSYGUI.WindowExists(PSYWindow.Settings)));
                PSYGUI.Hide(PSYWindow.PickServer);
            }
        }
        #endregion
    }
}
