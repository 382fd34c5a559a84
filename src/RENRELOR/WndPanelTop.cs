/*
 * Drives the top bar of the interface: back, settings and stats buttons, the player name with VIP
 * state, the experience, silver and gold balances, and a donate button. Init reads the bank and
 * profile from StaticContainer to set the starting widget state. After that the panel reacts to
 * global PSY events (bank ready, balance or nick changes, page navigation, preview toggles,
 * windows opening and closing) and to periodic update ticks. Child clicks are dispatched by view
 * index to navigation or data requests. Animation-completion callbacks keep the donate button
 * pulsing and restore the back button's exit look after its disable animation.
 */
using DG.Tweening;
using UnityEngine;

namespace RENRELOR
{
    public class WndPanelTop : ARController
    {
        public ARController btnBack;
        public ARController btnOptions;
        public ARController btnStat;
        public ARController user;
        public ARController exp;
        public ARController silver;
        public ARController gold;
        public ARController btnDonate;
        public Sprite iconVIP1;
        public Sprite iconVIP2;
        public Sprite iconBack;
        public Sprite iconExit;
        public Sprite iconStoreSteam;
        /// <summary>
        /// Channel values are written on a 0–255 scale and divided by 255 into Unity's 0–1 range;
        /// UpdateVIP applies colorVIP2 to the "Gradient" widget for VIP players and colorVIP1
        /// otherwise.
        /// </summary>
        public Color colorVIP1 = new Color(24.0f / 255, 116.0f / 255, 119.0f / 255, 1);
        public Color colorVIP2 = new Color(255.0f / 255, 115.0f / 255, 0, 1);
        /// <summary>
        /// Last page passed to SetText. It is read only when the Social window closes, to decide
        /// whether to restore the Settings or Stat title.
        /// </summary>
        private ARPage page = ARPage.None;
        /// <summary>
        /// Set by the Preview event. The next Page event clears it and plays Custom2 on the panel.
        /// </summary>
        private bool isPreview;
        /// <summary>
        /// Set by the TankTreePreview event. While true, the back button (index 0) leaves the
        /// tank-tree preview instead of navigating back.
        /// </summary>
        private bool isPreviewTank;
        private IProfile profile;
        [SerializeField]
        private Sprite initedSprite;
        #region Override Methods
        /// <summary>
        /// Queries the container on every read, so each Micro100 tick sees the bank's current
        /// state.
        /// </summary>
        private bool BankIsInited { get { return StaticContainer.Get<IBank>(StaticType.Bank).IsInitialized; } }
        /// <summary>
        /// If the bank is already initialized, the donate button gets its ready sprite and white
        /// tint, and starts pulsing only when the bank has items. Otherwise update ticks are
        /// enabled so the icon turns until BankInited arrives. An empty bank disables the button in
        /// both cases.
        /// </summary>
        protected override void Init()
        {
            if (StaticContainer.Get<IBank>(StaticType.Bank).IsInitialized)
            {
                btnDonate.view.SetWidget("Image", initedSprite, true);
                btnDonate.view.SetWidget("Image", Color.white, false);
                if (!StaticContainer.Get<IBank>(StaticType.Bank).Empty)
                {
                    btnDonate.view.PlayAnimation(PSYAnimationEvent.Custom1);
                }
            }
            else
            {
                // Turns on periodic ticks so the Micro100 branch of UpdateEventHandler rotates the
                // donate icon while the bank is not ready.
                EnableUpdate(true, false);
            }
            if (StaticContainer.Get<IBank>(StaticType.Bank).Empty)
            {
                btnDonate.view.Disable(false);
                btnDonate.view.SetAnimationValue(PSYAnimationEvent.Open, 0, new Vector4(0.1f, 0.1f, 0.1f, 0.1f));
            }
            // Must be assigned before UpdateVIP below, which dereferences profile. It is also used
            // later by the NickChanged and Sec5 handlers.
            profile = StaticContainer.Get<IProfile>(StaticType.Profile);
            user.view.SetWidget("Text", profile.PlayerName, false);
            UpdateBalance();
            // The back button starts as the exit icon rotated 180 degrees around Z. Page events
            // switch it to iconBack with zero rotation.
            btnBack.view.SetWidget("Image", iconExit, false);
            btnBack.view.GetWidget("Image").SetRot(new Vector3(0, 0, 180), false);
            UpdateVIP();
            // The currency buttons are hidden when the bank offers no donation of that type.
            if (!StaticContainer.Get<IBank>(StaticType.Bank).TypeExists(DonationType.Silver))
            {
                silver.view.EnableWidget("Button", false);
            }
            if (!StaticContainer.Get<IBank>(StaticType.Bank).TypeExists(DonationType.Gold))
            {
                gold.view.EnableWidget("Button", false);
            }
        }
        /// <summary>
        /// On Steam, both currency purchase buttons are hidden and the donate button shows the
        /// Steam store icon. The gold and silver click handlers also check IsSteam.
        /// </summary>
        protected override void InitSteam()
        {
            gold.view.EnableWidget("Button", false);
            silver.view.EnableWidget("Button", false);
            btnDonate.view.SetWidget("Image", iconStoreSteam, true);
        }
        /// <summary>
        /// Shows the remaining VIP time and enables update ticks so the Sec5 branch keeps
        /// refreshing it. The icon and gradient use the VIP2 pair for VIP players and the VIP1 pair
        /// otherwise.
        /// </summary>
        private void UpdateVIP()
        {
            user.view.EnableWidget("VIPTime", profile.IsVip);
            if (profile.IsVip)
            {
                user.view.SetWidget("VIPTime", PSYTools.GetTimeString(profile.VIPTime, 1), false);
                EnableUpdate(true, false);
            }
            user.view.SetWidget("Icon", profile.IsVip ? iconVIP2 : iconVIP1, false);
            user.view.SetWidget("Gradient", profile.IsVip ? colorVIP2 : colorVIP1, false);
        }
        /// <summary>
        /// Sec5 rewrites the VIP countdown text. Micro100 turns the donate icon by -40 degrees
        /// around Z on each tick until the bank reports initialized; BankInited later resets that
        /// rotation to zero.
        /// </summary>
        protected override void UpdateEventHandler(PSYUpdateType type)
        {
            switch (type)
            {
                case PSYUpdateType.Sec5:
                    {
                        user.view.SetWidget("VIPTime", PSYTools.GetTimeString(profile.VIPTime, 1), false);
                        break;
                    }
                case PSYUpdateType.Micro100:
                    {
                        if (!BankIsInited)
                        {
                            btnDonate.view.GetWidget("Image").SetRot(new Vector3(0, 0, -40), true);
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Dispatches on the child view index: 0 back, 1 settings, 2 own player stats, 3 premium
        /// bank items, 4 experience info box, 5 gold items, 6 silver items, 7 donate toggle.
        /// </summary>
        protected override void OnChildClick(PSYViewEventArgs e)
        {
            switch (e.index)
            {
                case 0:
                    {
                        // The flag is cleared before TankTreePreview(false) is broadcast, so the
                        // next back click navigates normally.
                        if (isPreviewTank)
                        {
                            isPreviewTank = false;
                            PSYGUI.Event(PSYEvent.TankTreePreview, PSYParams.New(false));
                        }
                        else
                        {
                            ARGUEManager.NavigateBack();
                        }
                        break;
                    }
                case 1:
                    {
                        ARGUEManager.Layout(ARPage.Settings);
                        break;
                    }
                case 2:
                    {
                        // Requests stats for the local player's own profile ID.
                        ARGUETools.DataRequest(DataType.UI, DataKey.PlayerStat, StaticContainer.Profile.ID);
                        break;
                    }
                case 3:
                    {
                        ARGUETools.DataRequest(DataKey.GetBankItems, DataType.UI, DonationType.Premium, true);
                        break;
                    }
                case 4:
                    {
                        PSYGUI.Event(PSYEvent.MessageBox, PSYParams.New(MessageBoxType.Notification, "UI_MB_Experience_Title", "UI_MB_Experience_Text", "UI_OK"));
                        break;
                    }
                case 5:
                    {
                        // On Steam, the gold and silver clicks do nothing, matching InitSteam
                        // hiding those buttons.
                        if (!StaticType.UI.Instance<IUI>().IsSteam)
                        {
                            ARGUETools.DataRequest(DataKey.GetBankItems, DataType.UI, DonationType.Gold, true);
                        }
                        break;
                    }
                case 6:
                    {
                        if (!StaticType.UI.Instance<IUI>().IsSteam)
                        {
                            ARGUETools.DataRequest(DataKey.GetBankItems, DataType.UI, DonationType.Silver, true);
                        }
                        break;
                    }
                case 7:
                    {
                        // Works as a toggle: requests bank items when no donation window is open,
                        // otherwise navigates back out of it.
                        if (!PSYGUI.WindowExists(PSYWindow.Donation))
                        {
                            ARGUETools.DataRequest(DataKey.GetBankItems, DataType.UI);
                        }
                        else
                        {
                            ARGUEManager.NavigateBack();
                        }

                        break;

                    }
            }
        }
        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            switch (e)
            {
                case PSYEvent.BankInited:
                    {
                        // Clears the rotation left by the Micro100 ticks, then applies the ready
                        // sprite and tint. An empty bank disables the button; otherwise Custom1
                        // starts the pulse loop that OnViewAnimationCompleted keeps alive.
                        btnDonate.view.GetWidget("Image").SetRot(new Vector3(0, 0, 0), false);
                        btnDonate.view.SetWidget("Image", initedSprite, true);
                        btnDonate.view.SetWidget("Image", Color.white, false);
                        if (StaticContainer.Get<IBank>(StaticType.Bank).Empty)
                        {
                            btnDonate.view.Disable(false);
                        }
                        else
                        {
                            btnDonate.view.PlayAnimation(PSYAnimationEvent.Custom1);
                        }
                        break;
                    }
                case PSYEvent.BalanceChanged:
                    {
                        UpdateBalance();
                        break;
                    }
                case PSYEvent.LevelLoaded:
                    {
                        IMapEntity map = param.Get<IMapEntity>(0);

                        // VIP display is refreshed only when a hangar map loads.
                        if (map.MapType == MapType.Hangar)
                        {
                            UpdateVIP();
                        }
                        break;
                    }
                case PSYEvent.NickChanged:
                    {
                        user.view.SetWidget("Text", profile.PlayerName, false);
                        break;
                    }
                case PSYEvent.Page:
                    {
                        // The order is: deselect donate unless the new page is Donation, end any
                        // preview, update the title through SetText, then apply the per-page
                        // layout.
                        if (param.Get<ARPage>(0) != ARPage.Donation)
                        {
                            btnDonate.view.Deselect(false);
                        }
                        if (isPreview)
                        {
                            isPreview = false;
                            view.PlayAnimation(PSYAnimationEvent.Custom2);
                        }
                        SetText(param.Get<ARPage>(0));
                        switch (param.Get<ARPage>(0))
                        {
                            // The hangar shows the balances and player block and hides the back
                            // button. Chat does the reverse and shrinks donate to zero scale.
                            case ARPage.Hangar:
                                {
                                    view.PlayAnimation(PSYAnimationEvent.Custom4);
                                    user.view.Enable(false);
                                    exp.view.Enable(false);
                                    silver.view.Enable(false);
                                    gold.view.Enable(false);
                                    // Restores the scale that the Chat page sets to zero.
                                    btnDonate.transform.localScale = Vector3.one;
                                    // When this button's Disable animation completes,
                                    // OnViewAnimationCompleted sets the exit icon at 180 degrees
                                    // and re-enables it.
                                    btnBack.view.Disable(false);
                                    break;
                                }
                            case ARPage.Chat:
                                {
                                    view.PlayAnimation(PSYAnimationEvent.Custom3);
                                    btnBack.view.SetWidget("Image", iconBack, true);
                                    btnBack.view.GetWidget("Image").SetRot(new Vector3(0, 0, 0), false);
                                    btnBack.view.Enable(false);
                                    user.view.Disable(false);
                                    exp.view.Disable(false);
                                    silver.view.Disable(false);
                                    gold.view.Disable(false);
                                    btnDonate.transform.localScale = Vector3.zero;
                                    break;
                                }
                            default:
                                {
                                    // Emits a debug marker only on the Windows Store ARM player.
                                    if (Application.platform == RuntimePlatform.WSAPlayerARM)
                                    {
                                        PSYGUI.Debug("BACKBUTTON1", "+");
                                    }
                                    btnBack.view.SetWidget("Image", iconBack, true);
                                    btnBack.view.GetWidget("Image").SetRot(new Vector3(0, 0, 0), false);
                                    btnBack.view.Enable(false);
                                    break;
                                }
                        }
                        break;
                    }
                case PSYEvent.Preview:
                    {
                        // param.Bool picks Custom13 when entering preview and Custom14 when
                        // leaving.
                        isPreview = param.Bool;
                        view.PlayAnimation(param.Bool ? PSYAnimationEvent.Custom13 : PSYAnimationEvent.Custom14);
                        break;
                    }
                case PSYEvent.TankTreePreview:
                    {
                        isPreviewTank = param.Bool;
                        break;
                    }
                case PSYEvent.UnitHangarSelected:
                    {
                        user.view.SetWidget("Vehicle", ARGUEStatic.CurrentUnit.Name, false);
                        break;
                    }
                case PSYEvent.WindowClosed:
                    {
                        // Closing a window restores the title of the page beneath it. StatPlayer
                        // restores the Chat title and Mail restores Social. Social restores
                        // Settings or Stat only when that was the last page passed to SetText; any
                        // other page leaves the title unchanged.
                        switch (param.Get<PSYWindow>(0))
                        {
                            case PSYWindow.StatPlayer:
                                {
                                    SetText(ARPage.Chat);
                                    break;
                                }
                            case PSYWindow.Mail:
                                {
                                    SetText(ARPage.Social);
                                    break;
                                }
                            case PSYWindow.Social:
                                {
                                    switch (page)
                                    {
                                        case ARPage.Settings:
                                            {
                                                SetText(ARPage.Settings);
                                                break;
                                            }
                                        case ARPage.Stat:
                                            {
                                                SetText(ARPage.Stat);
                                                break;
                                            }
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                case PSYEvent.WindowOpened:
                    {
                        switch (param.Get<PSYWindow>(0))
                        {
                            case PSYWindow.Social:
                                {
                                    // Moves the panel to the end of its siblings when Social
                                    // opens, unless a BattleResult window exists.
                                    if (!PSYGUI.WindowExists(PSYWindow.BattleResult))
                                    {
                                        transform.SetAsLastSibling();
                                    }
                                    break;
                                }
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Hangar and Rating enable the options, stat and user views and play Cease, whose
        /// completion clears the title. Any other page disables those three and shows the
        /// localization key built from the enum name; for example, ARPage.Settings becomes
        /// "UI_Page_Settings". It then plays Actuate.
        /// </summary>
        private void SetText(ARPage page)
        {
            // Stored even for Hangar and Rating, so the Social-close handler sees those values
            // too.
            this.page = page;
            var text = "UI_Page_" + page;
            switch (page)
            {
                case ARPage.Hangar:
                case ARPage.Rating:
                    {
                        btnOptions.view.Enable(false);
                        btnStat.view.Enable(false);
                        user.view.Enable(false);
                        view.PlayAnimation(PSYAnimationEvent.Cease);
                        break;
                    }
                default:
                    {
                        btnOptions.view.Disable(false);
                        btnStat.view.Disable(false);
                        user.view.Disable(false);
                        view.SetWidget("Text", text, false);
                        view.PlayAnimation(PSYAnimationEvent.Actuate);
                        break;
                    }
            }
        }
        protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
        {
            // After the back button's Disable animation, it is reset to the exit icon rotated 180
            // degrees and enabled again.
            if (cont.view == btnBack.view && e == PSYAnimationEvent.Disable)
            {
                btnBack.view.SetWidget("Image", iconExit, true);
                btnBack.view.GetWidget("Image").SetRot(new Vector3(0, 0, 180), false);
                btnBack.view.Enable(false);
            }
            else if (cont.view == btnDonate.view)
            {
                switch (e)
                {
                    // Custom1 and Custom2 each start the other, so once the donate pulse begins it
                    // loops indefinitely.
                    case PSYAnimationEvent.Custom1:
                        {
                            cont.view.PlayAnimation(PSYAnimationEvent.Custom2);
                            break;
                        }
                    case PSYAnimationEvent.Custom2:
                        {
                            cont.view.PlayAnimation(PSYAnimationEvent.Custom1);
                            break;
                        }
                }
            }
            else if (cont.view == view)
            {
                if (e == PSYAnimationEvent.Cease)
                {
                    // Clears the title only after the Cease animation has finished.
                    view.SetWidget("Text", string.Empty, false);
                }
            }
        }
        /// <summary>
        /// Re-fetches the profile before reading the balances, which also replaces the cached
        /// profile used elsewhere.
        /// </summary>
        private void UpdateBalance()
        {
            profile = StaticContainer.Get<IProfile>(StaticType.Profile);
            gold.view.SetWidget("Value", PSYTools.CurrencyFormat(profile.Balance.Gold, false), false);
            silver.view.SetWidget("Value", PSYTools.CurrencyFormat(profile.Balance.Silver, false), false);
            exp.view.SetWidget("Value", PSYTools.CurrencyFormat(profile.Balance.Expa, false), false);
        }
        #endregion
    }
}
