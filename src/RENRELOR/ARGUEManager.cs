/*
 * Turns UI events into window layouts for the hangar, the loading screens and battle, and keeps a
 * queue of layout requests that wait until the screen is free. PSYEventHandler and
 * PSYEventPostHandler map buttons, cheats, message box results, level loads and window
 * notifications onto Layout. Layout sends parameters that name a window to SetWindow, and all
 * others to SetPage. While a requested window or page is still in progress in the hangar,
 * LayoutRequest adds new requests to layoutQueue. OnWindowAnimated and the Hangar WindowAppeared
 * event take entries off that queue one at a time. Init stores the static instance, which the
 * static Layout, NavigateBack and IsGamepad all dereference, so Init must run before any of them.
 */
namespace RENRELOR
{
    using System.Collections.Generic;
    using DG.Tweening;
    using UnityEngine;

    public class ARGUEManager : PSYManager
    {
        #region Old

        /// <summary>
        /// When true, PC scaling is turned on only when a Battle or Tutorial map loads on a
        /// non-mobile device, and turned off again when the Hangar loads. When false, Init and the
        /// MapLoader tween turn PC scaling on for any non-mobile device.
        /// </summary>
        [SerializeField] private bool pcResolutionBattleOnly = true;
        public bool                           Build          = true;
        /// <summary>
        /// Set when the Tutorial window is first shown in SetWindow, and cleared on
        /// TutorialComplete.
        /// </summary>
        public static bool                    isTutorial;
        /// <summary>
        /// True after a Battle or Tutorial map loads, and false after a Hangar or Loader map. It
        /// selects the battle or hangar branch of NavigateBack and Settings, and LayoutToQueue
        /// never queues while it is true.
        /// </summary>
        public static bool                    IsBattle;
        /// <summary>
        /// Set when UnitSelection is first shown in SetWindow and reset on Hangar load. Battle key
        /// input is ignored until it is set.
        /// </summary>
        public static bool                    battleUIInited;
        [SerializeField] List<PSYWindow>      UnQueueableWindow = new List<PSYWindow>();
        private int                           port;
        private string                        host;
        private string                        gameName;
        /// <summary>
        /// Assigned in Init. Every static member here goes through it, so calling them earlier
        /// throws a NullReferenceException.
        /// </summary>
        private static ARGUEManager           instance;
        public        GameObject              dataPrefab;
        public Loader3D animatedLoader;
        private       ARGUEInput              inputManager;
        private       PSYParams               layoutRequestParam;
        /// <summary>
        /// Together with hangarLayoutCompleted and the requested window and page, decides whether
        /// LayoutRequest defers. LevelLoaded sets it false on a Hangar map and true on any other
        /// map, and HangarLayout sets it true again.
        /// </summary>
        private       bool                    afterHangarLayout;
        /// <summary>
        /// Becomes true when the four windows of a Hangar layout have all reported WindowInited.
        /// </summary>
        private       bool                    hangarLayoutCompleted;
        private       ARPage                  layoutCompPage = ARPage.Hangar;
        /// <summary>
        /// Windows listed here are skipped by EnableOrShow. An entry is removed when its
        /// WndActivatedAlpha event reports it opened. The whole list is cleared on SkipTutor, on
        /// TutorialComplete, and on loading a battle map that is not a tutorial.
        /// </summary>
        [SerializeField] List<PSYWindow>      lockedWindows  = new List<PSYWindow>();
        /// <summary>
        /// Current page, updated in SetPage's default branch. NavigateBackHangar also rewrites it
        /// directly, without running a layout.
        /// </summary>
        private       ARPage                  page           = ARPage.Hangar;
        private       ARPage                  prevPage       = ARPage.Hangar;
        /// <summary>
        /// Mode actually applied by the last BattleLayout call, after the spectator substitution.
        /// HideBattleLayout reads it to pick which widgets stay visible.
        /// </summary>
        private       ButtleLayoutMode        battleLayotMode;
        /// <summary>
        /// Windows still awaiting WindowInited for the current layout. The post handler removes
        /// entries and raises LayoutComplete once the list is empty.
        /// </summary>
        private       List<PSYWindow>         layoutCompletion = new List<PSYWindow>();
        /// <summary>
        /// Sticky flag. After Spectator mode is requested, later Normal requests are turned into
        /// Spectator until HangarLayout or QuitToHangar clears it.
        /// </summary>
        private       bool                    spectator;
        /// <summary>
        /// What the current instant or dequeued layout asked for. LayoutToQueue keeps deferring
        /// while this window exists. The close animation of this window, or the Hangar window
        /// appearing, resets it.
        /// </summary>
        private       PSYWindow               requestedWindow = PSYWindow.None;
        private       ARPage                  requestedPage   = ARPage.None;
        /// <summary>
        /// Deferred LayoutRequest parameters, handled first in, first out by ProceedLayoutQueue.
        /// </summary>
        private       List<PSYParams>         layoutQueue     = new List<PSYParams>();
        /// <summary>
        /// Last non-Loader map type. LevelLoaded ignores a map of the same type as this one.
        /// </summary>
        private       MapType                 previousMapType;
        private       bool                    layoutQueueInitialCheckDone;
        private       Tweener                 ppTween;
        private       bool                    bundlesLoaded;
        private       bool                    versionMatches;
        private       IUI                     uiStatic;
        public        bool isGamepad => StaticType.Input.Instance().ControlsType == ControlsType.Gamepad;

        /// <summary>
        /// Queuing never happens in battle or while the Tutorial window is open. Otherwise it
        /// happens only after the hangar phase has begun, and only while one of these holds: the
        /// hangar is not fully inited, the requested page is already current, or the requested
        /// window is still open. Example: after an instant RankUp request, requestedWindow is
        /// RankUp; while it stays open, a new request is queued; when RankUp finishes closing,
        /// OnWindowAnimated clears it and takes the next request off the queue.
        /// </summary>
        private bool LayoutToQueue
        {
            get
            {
                if (IsBattle)
                    return false;

                if (WindowExists(PSYWindow.Tutorial))
                    return false;

                return afterHangarLayout && (!hangarLayoutCompleted || requestedPage == page || WindowExists(requestedWindow));
            }
        }

        public static bool IsGamepad => instance.isGamepad;

        /// <summary>
        /// Caches the 3D loader and the UI singleton, then publishes this object as the static
        /// instance.
        /// </summary>
        protected override void Init()
        {
            animatedLoader = FindObjectOfType<Loader3D>();
            uiStatic       = StaticType.UI.Instance();

            instance = this;

            // On WebGL or in the editor, ScreenController is shown and then dropped from
            // windowStack. Later lookups and loops over windowStack therefore no longer include
            // it.
            if (Application.platform == RuntimePlatform.WebGLPlayer || Application.isEditor)
            {
                Show(PSYWindow.ScreenController);
                windowStack.Remove(PSYWindow.ScreenController);
            }

            if (!pcResolutionBattleOnly && !StaticType.Input.Instance().IsMobile)
                uiStatic.PCScale = true;
        }

        /// <summary>
        /// Applies per-map-type UI state once for each change of map type.
        /// </summary>
        private void LevelLoaded(IMapEntity map, bool fromBattle)
        {
            PSYDebug.Log(PSYDebug.Source.Temp, "LEVEL LOADED {0} {1}; previous: {2}", map, map.MapType, previousMapType);

            // Example: previous is Hangar and a Loader map arrives. The types differ, so
            // processing continues, but Loader is not stored in the next step. When Hangar loads
            // again, it matches the stored Hangar and is ignored here, so afterHangarLayout stays
            // true from the Loader pass.
            if (previousMapType == map.MapType)
            {
                PSYDebug.Log(PSYDebug.Source.Temp, "Ignoring same map type as prevoous {0}", map.MapType);
                return;
            }

            if (map.MapType != MapType.Loader)
                previousMapType = map.MapType;

            // Turning this off on Hangar load stops queuing until HangarLayout turns it back on.
            afterHangarLayout = map.MapType != MapType.Hangar;

            switch (map.MapType)
            {
                case MapType.Hangar:
                    if (pcResolutionBattleOnly && !StaticType.Input.Instance().IsMobile)
                        uiStatic.PCScale = false;

                    battleUIInited   = false;
                    IsBattle         = false;

                    // The input component is added only on the first Hangar load and reused
                    // afterwards.
                    if (inputManager == null)
                        inputManager = gameObject.AddComponent<ARGUEInput>();
                    // While the Loader window is up, the existing windows are left untouched.
                    if (!WindowExists(PSYWindow.Loader))
                    {
                        HideAllBut();
                        HidePersistent();
                    }

                    break;
                case MapType.Loader:
                    IsBattle = false;
                    break;
                case MapType.Battle:
                case MapType.Tutorial:
                    IsBattle = true;
                    layoutQueueInitialCheckDone = false;
                    // A new dataPrefab instance is created on every Battle or Tutorial map load.
                    Instantiate(dataPrefab);
                    PSYGUI.Event(PSYEvent.BattleInit, PSYParams.Empty, 1f);

                    if (!StaticType.Input.Instance().IsMobile)
                        uiStatic.PCScale = true;

                    Hide(PSYWindow.PickParty);
                    break;
            }
        }

        /// <summary>
        /// The nested default switches act as one flat dispatch on the event type. Each case below
        /// is reached only for its own event.
        /// </summary>
        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            switch (e)
            {
                case PSYEvent.Button:

                    // For a Button event, the first ButtonKey in the parameters picks the action.
                    ButtonKey buttonKey = param.Get<ButtonKey>();

                    switch (buttonKey)
                    {
                        case ButtonKey.SkipTutor:
                            lockedWindows.Clear();
                            break;

                        case ButtonKey.Settings:
                            Layout(ARPage.Settings);
                            break;

                        case ButtonKey.SocialLogin:

                            SocialPlatform socialPlatform = param.Get<SocialPlatform>();

                            // Only the Mail platform maps to a page; any other social platform
                            // does nothing here.
                            if (socialPlatform == SocialPlatform.Mail)
                            {
                                Layout(ARPage.Mail);
                            }

                            break;

                        case ButtonKey.Spectator:
                            BattleLayout(ButtleLayoutMode.Spectator); break;
                    }

                    break;

                case PSYEvent.Cheat:

                    // Console cheats parse param.String into a window or page enum and display it
                    // directly, without going through the queue.
                    switch (param.Get<RENRELOR.CONSOLE.Cheat>())
                    {
                        case RENRELOR.CONSOLE.Cheat.Window:
                            Show(PSYTools.ToEnum<PSYWindow>(param.String));

                            break;

                        case RENRELOR.CONSOLE.Cheat.Layout:
                            Layout(PSYTools.ToEnum<ARPage>(param.String));

                            break;
                    }

                    break;

                case PSYEvent.MessageBox:
                    Show(PSYWindow.MessageBox, param);
                    break;

                case PSYEvent.MessageBoxResult:
                    // The message box is hidden first, then its result is acted on according to
                    // its type.
                    Hide(PSYWindow.MessageBox);

                    switch (param.Get<MessageBoxType>())
                    {
                        case MessageBoxType.NotEnoughMoney:

                            // For NotEnoughMoney, a true bool requests the bank items for the
                            // donation type carried in the parameters.
                            if (param.Get<bool>())
                                ARGUETools.DataRequest(
                                    DataKey.GetBankItems,
                                    DataType.UI,
                                    param.Get<DonationType>(), true);

                            break;

                        case MessageBoxType.Quit:
                            if (param.Bool)
                                GameData.QuitGame();

                            break;

                        case MessageBoxType.QuitToHangar:
                            if (param.Bool)
                                PSYGUI.Event(PSYEvent.QuitToHangar);
                            break;
                    }

                    break;

                case PSYEvent.ServerPicked:
                    Hide(PSYWindow.Background);
                    Hide(PSYWindow.PickServer);
                    break;

                case PSYEvent.WndActivatedAlpha:

                    // Only an opening event acts. It unlocks the window for good by removing it
                    // from lockedWindows, so EnableOrShow does not skip it.
                    PSYWindow wnd = param.Get<PSYWindow>();
                    bool opened = param.Get<bool>();

                    if (opened)
                    {
                        lockedWindows.Remove(wnd);
                        EnableOrShow(wnd);
                    }

                    break;

                case PSYEvent.WindowAppeared:

                    // The Hangar window appearing resets request tracking. It then takes one
                    // queued layout, which sets a new request and keeps later entries waiting.
                    if (param.Get<PSYWindow>() == PSYWindow.Hangar)
                    {
                        requestedWindow = PSYWindow.None;
                        requestedPage = ARPage.None;

                        ProceedLayoutQueue();
                    }
                    break;

                default:
                    switch (e)
                    {
                        case PSYEvent.Input:

                            // Battle keys are handled only once the battle UI has been inited by
                            // the first UnitSelection display.
                            if (IsBattle && battleUIInited)
                                BattleInput(param.Get<ButtonKey>());

                            break;

                        case PSYEvent.LevelLoaded:

                            var map = param.Get<IMapEntity>();

                            // Entering a real battle clears every window lock, while tutorial maps
                            // keep them.
                            if (map.IsBattle && map.MapType != MapType.Tutorial)
                                lockedWindows.Clear();

                            LevelLoaded(map, param.Bool);

                            break;

                        case PSYEvent.QuitToHangar:

                            spectator = false;
                            HideAllBut();

                            break;

                        case PSYEvent.UnitBattleDestroyed:

                            // With no battle controller, the event is dropped.
                            var battleController = StaticType.BattleController.Instance();
                            if (battleController == null) return;

                            // Parameter 0 is the owning player id and parameter 1 the unit id.
                            // Only the local player's current unit being destroyed switches the
                            // HUD to the players table.
                            if (param.Get<int>() != battleController.MyPlayerId)
                                return;

                            if (battleController.CurrentUnit != null &&
                                param.Get<int>(1) == battleController.CurrentUnit.Data.UnitBattle.ID)
                                BattleLayout(ButtleLayoutMode.PlayersTable);

                            break;

                        default:
                            switch (e)
                            {
                                case PSYEvent.LanguageChanged:
                                    // Relocalizes every window in windowStack and each of its
                                    // child controllers.
                                    foreach (KeyValuePair<PSYWindow, PSYController> window in windowStack)
                                    {
                                        window.Value.view.Localize();

                                        foreach (PSYController subWindow in window.Value.GetChildren())
                                            subWindow.view.Localize();
                                    }

                                    break;

                                case PSYEvent.LoadMapResponse:
                                    // The map response parameters go on to the MapLoader window
                                    // shown by the BattleLoader page.
                                    Layout(ARPage.BattleLoader, param);
                                    break;

                                case PSYEvent.LockUI:

                                    if (param.Bool)
                                        Show(PSYWindow.Locker);
                                    else
                                        Hide(PSYWindow.Locker);

                                    break;

                                case PSYEvent.PreLoading:

                                    // Only a true value is recorded. A false PreLoading event
                                    // leaves bundlesLoaded as it was.
                                    if (param.Bool)
                                        bundlesLoaded = true;

                                    break;

                                case PSYEvent.ShopTab:

                                    // Switching shop tabs shows Ammunition only for the Ammunition
                                    // slot, and hides it for every other slot type.
                                    switch (param.Get<ConsumableSlotType>())
                                    {
                                        case ConsumableSlotType.Ammunition:
                                            Show(PSYWindow.Ammunition);
                                            break;

                                        default:
                                            Hide(PSYWindow.Ammunition);
                                            break;
                                    }

                                    break;

                                case PSYEvent.TutorialTask:

                                    // A second task event while the window is open does nothing.
                                    if (!WindowExists(PSYWindow.BattleTutorialTask))
                                        Show(PSYWindow.BattleTutorialTask, param);

                                    break;

                                case PSYEvent.TutorialComplete:

                                    isTutorial = false;
                                    Hide(PSYWindow.Tutorial);
                                    lockedWindows.Clear();

                                    break;

                                case PSYEvent.VersionMatches:

                                    versionMatches = param.Bool;

                                    break;
                            }

                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Runs the follow-up layout steps: window init tracking, queued requests and scaling
        /// changes that depend on which window opened.
        /// </summary>
        protected override void PSYEventPostHandler(PSYEvent e, PSYParams param)
        {
            switch (e)
            {
                case PSYEvent.EquipmentSlotSelected:
                    Layout(ARPage.Shop, param);
                    break;


                case PSYEvent.LayoutRequest:
                    LayoutRequest(param);
                    break;

                case PSYEvent.WindowInited:

                    // Windows outside layoutCompletion, or ones already removed, are ignored.
                    // Example: after HangarLayout the list holds four windows. The fourth
                    // WindowInited empties it, which raises LayoutComplete for Hangar and marks
                    // the hangar completed.
                    if (layoutCompletion.Contains(param.Get<PSYWindow>()))
                    {
                        layoutCompletion.Remove(param.Get<PSYWindow>());

                        if (layoutCompletion.Count == 0)
                        {
                            PSYGUI.Event(PSYEvent.LayoutComplete, PSYParams.New(layoutCompPage));

                            if (layoutCompPage == ARPage.Hangar)
                                hangarLayoutCompleted = true;
                        }
                    }

                    break;
                case PSYEvent.WindowOpened:

                    switch(param.Get<PSYWindow>())
                    {
                        case PSYWindow.MapLoader:
                            // Over 0.1 s, tweens the scaler's width/height match from its current
                            // value to 1 if the resolution is clamped in Y, or to 0 otherwise.
                            // When the tween ends, PC scaling is turned on for non-mobile devices
                            // if it is not restricted to battle.
                            ppTween = DOTween.To(() => uiStatic.Scaler.matchWidthOrHeight, x => uiStatic.Scaler.matchWidthOrHeight = x, PSYGUI.ResolutionParameters.clampedY ? 1 : 0f, 0.1f).SetEase(Ease.InCubic).OnComplete(() =>
                            {
                                if (!pcResolutionBattleOnly && !StaticType.Input.Instance().IsMobile)
                                    uiStatic.PCScale = true;
                            });
                            
                            break;

                        // PickParty forces PC scaling off and width matching (0) at once, with no
                        // tween.
                        case PSYWindow.PickParty:
                            uiStatic.PCScale = false;
                            uiStatic.Scaler.matchWidthOrHeight = 0f;

                            if(!pcResolutionBattleOnly && !StaticType.Input.Instance().IsMobile)
                                uiStatic.PCScale = false;
                            break;
                    }
                    
                    
                    // Keeps the debug label drawn above every window after each WindowOpened.
                    debugLabel.transform.SetAsLastSibling();

                    break;
            }
        }

        /// <summary>
        /// Handles only the head of the queue. Storing it as requestedWindow or requestedPage makes
        /// LayoutToQueue keep deferring new requests until that layout finishes. Layout is called
        /// directly, so the entry is not queued again. An empty queue leaves the request tracking
        /// as it is.
        /// </summary>
        private void ProceedLayoutQueue()
        {
            PSYDebug.Log(PSYDebug.Source.Temp,
                $"<color=green>ProceedLayoutQueue</color> {layoutQueue.Count > 0}");

            if (layoutQueue.Count > 0)
            {
                if (layoutQueue[0].Contains<PSYWindow>())
                {
                    requestedWindow = layoutQueue[0].Get<PSYWindow>();

                    PSYDebug.Log(PSYDebug.Source.Temp,
                        $"<color=green>RequestedWindow</color> {requestedWindow}");
                }
                else
                {
                    requestedPage = layoutQueue[0].Get<ARPage>();

                    PSYDebug.Log(PSYDebug.Source.Temp,
                        $"<color=green>RequestedPage</color> {requestedPage}");
                }

                Layout(layoutQueue[0]);
                layoutQueue.RemoveAt(0);

                PSYDebug.Log(PSYDebug.Source.Temp, "QUEUE: {0}", layoutQueue.ToStringF());
            }
        }

        /// <summary>
        /// Adds the page to the given parameters, or to PSYParams.Empty when none are given, and
        /// lays it out at once through the instance, skipping the queue check.
        /// </summary>
        public static void Layout(ARPage newPage, PSYParams param = null)
        {
            if (param == null)
                param = PSYParams.Empty;

            instance.Layout(param.Add(newPage));
        }

        /// <summary>
        /// A true Bool forces an instant layout even when LayoutToQueue would defer. An instant
        /// layout still records its page or window, so later requests can queue behind it.
        /// </summary>
        private void LayoutRequest(PSYParams param)
        {
            if (param == null)
                return;

            if (!param.Bool && LayoutToQueue)
            {
                if (param.Contains<ARPage>())
                    PSYDebug.Log(PSYDebug.Source.Temp, "<color=green>Page {0} added to queue</color>", param.Get<ARPage>());
                else
                    PSYDebug.Log(PSYDebug.Source.Temp, "<color=green>Window {0} added to queue</color>", param.Get<PSYWindow>());

                layoutQueue.Add(param);
            }
            else
            {
                PSYDebug.Log(PSYDebug.Source.Temp, "<color=green>Instant layout</color>");

                if (param.Contains<ARPage>())
                    requestedPage = param.Get<ARPage>();
                else
                    requestedWindow = param.Get<PSYWindow>();

                Layout(param);
            }
        }

        /// <summary>
        /// When the parameters hold both a window and a page, the window wins and SetWindow handles
        /// it.
        /// </summary>
        private void Layout(PSYParams param)
        {
            if (param == null)
                return;

            if (param.Contains<PSYWindow>())
                SetWindow(param);
            else
                SetPage(param);
        }

        private void SetWindow(PSYParams param)
        {
            switch (param.Get<PSYWindow>())
            {
                // The battle HUD is hidden and overlapping battle windows are closed before
                // EndBattle appears.
                case PSYWindow.EndBattle:

                    BattleLayout(ButtleLayoutMode.Hidden);

                    Hide(PSYWindow.UnitSelection);
                    Hide(PSYWindow.BattleTutorialTask);
                    Hide(PSYWindow.Settings);

                    Show(PSYWindow.EndBattle, param);

                    break;

                // Works as a toggle. A closed UnitSelection opens with the players-table HUD,
                // unless the battle has ended or EndBattle is up. An open one, shown for any cause
                // other than BattleEnd or UnitSelection, closes. Example: Tab while it is open
                // sends UserInput, so it closes and BattleLayout Normal restores the HUD, or
                // Spectator when the spectator flag is set.
                case PSYWindow.UnitSelection:

                    if (!WindowExists(PSYWindow.UnitSelection))
                    {
                        if (WindowExists(PSYWindow.EndBattle) ||
                            StaticType.GameController.Instance().BattleEnded)
                            return;

                        BattleLayout(ButtleLayoutMode.PlayersTable);
                        Show(PSYWindow.UnitSelection, param);
                        Hide(PSYWindow.Settings);

                        if (!battleUIInited)
                        {
                            battleUIInited = true;
                        }
                    }
                    else if (WndUnitSelection.Cause != WindowShowCause.BattleEnd &&
                             WndUnitSelection.Cause != WindowShowCause.UnitSelection)
                    {
                        Hide(PSYWindow.UnitSelection);

                        if (param.Get<WindowShowCause>() == WindowShowCause.UnitSelection)
                            Show(PSYWindow.UnitSelection, param);
                        else
                            BattleLayout(ButtleLayoutMode.Normal);
                    }

                    break;

                case PSYWindow.Loader:
                    // The Loader gets both flags in the order bundlesLoaded, versionMatches. If
                    // server data has not arrived yet, the client also switches to the loading
                    // scene.
                    Show(
                        PSYWindow.Loader,
                        PSYParams.New(bundlesLoaded, versionMatches));

                    if (!GameData.ServerDataReceived)
                        Loading.GoToLoadingScene();

                    break;

                case PSYWindow.PickServer:
                    Show(PSYWindow.PickServer, param);
                    break;

                case PSYWindow.Tutorial:

                    // A Tutorial window that is already open is set up again with the new
                    // parameters instead of being shown a second time.
                    if (!WindowExists(PSYWindow.Tutorial))
                    {
                        isTutorial = true;
                        Show(PSYWindow.Tutorial, param);
                    }
                    else
                    {
                        windowStack[PSYWindow.Tutorial].Setup(param);
                    }

                    break;

                case PSYWindow.Rating:
                    // Rating has no case in SetPage's inner switch, so this only raises the Page
                    // event and sets the page before the window is shown.
                    Layout(ARPage.Rating);
                    Show(PSYWindow.Rating, param);
                    break;

                case PSYWindow.RankUp:
                    Show(PSYWindow.RankUp, param);
                    break;

                case PSYWindow.BattleResult:
                    Show(PSYWindow.BattleResult, param);
                    break;

                case PSYWindow.WaitingForPlayers:
                    // The Bool chooses the action: true shows the window or updates an open one,
                    // false hides it.
                    if (param.Bool)
                    {
                        if (WindowExists(PSYWindow.WaitingForPlayers))
                            windowStack[PSYWindow.WaitingForPlayers].Setup(param);
                        else
                            Show(PSYWindow.WaitingForPlayers, param);
                    }
                    else
                    {
                        Hide(PSYWindow.WaitingForPlayers);
                    }
                    break;

                case PSYWindow.Login:
                    Hide(PSYWindow.Loader);
                    Show(PSYWindow.Login, param);
                    break;

                case PSYWindow.PickParty:

                    HideAllBut();
                    Show(PSYWindow.PickParty);

                    break;

                default:
                    // Any other window is simply shown with the request parameters.
                    Show(param.Get<PSYWindow>(), param);
                    break;
            }
        }

        /// <summary>
        /// Crew and Tasks only raise a notification message box and leave page unchanged. Every
        /// other page raises a Page event carrying the new page and the old one, then updates
        /// prevPage and page before laying out. Pages without an inner case change only those
        /// fields.
        /// </summary>
        private void SetPage(PSYParams param)
        {
            switch (param.Get<ARPage>())
            {
                case ARPage.Crew:
                    PSYGUI.Event(
                        PSYEvent.MessageBox,
                        PSYParams.New(
                            MessageBoxType.Notification,
                            "UI_MB_Crew_Title",
                            "UI_MB_Crew_Text",
                            "UI_OK"));
                    break;
                case ARPage.Tasks:
                    PSYGUI.Event(
                        PSYEvent.MessageBox,
                        PSYParams.New(
                            MessageBoxType.Notification,
                            "UI_MB_Tasks_Title",
                            "UI_MB_Tasks_Text",
                            "UI_OK"));
                    break;

                default:
                    PSYGUI.Event(PSYEvent.Page, PSYParams.New(param.Get<ARPage>(), page));
                    prevPage = page;
                    page     = param.Get<ARPage>();

                    switch (page)
                    {
                        case ARPage.Battle:
                            BattleLayout(ButtleLayoutMode.Normal);

                            break;

                        case ARPage.BattleLoader:

                            // Clears every window, persistent ones included, so only MapLoader
                            // stays up during map loading.
                            HideAllBut();
                            HidePersistent();

                            Show(PSYWindow.MapLoader, param);

                            break;

                        case ARPage.Chat:

                            HideAllBut(PSYWindow.PanelTop);

                            Show(PSYWindow.Background);
                            Show(PSYWindow.Chat);

                            // Moves PanelTop to last sibling so it draws above the Background and
                            // Chat just shown.
                            windowStack[PSYWindow.PanelTop].transform.SetAsLastSibling();
                            break;

                        case ARPage.DailyBonus:

                            HideAllBut();
                            Show(PSYWindow.Background);
                            Show(PSYWindow.DailyBonus, param);
                            break;

                        case ARPage.Donation:

                            // An open Donation window is reconfigured in place. Otherwise, when
                            // BattleResult is up, requestedWindow is cleared first. If HideAllBut
                            // then closes BattleResult, that close no longer matches in
                            // OnWindowAnimated, so no queued layout is pulled over Donation.
                            if (WindowExists(PSYWindow.Donation))
                            {
                                windowStack[PSYWindow.Donation].Setup(param);
                            }
                            else
                            {
                                if (WindowExists(PSYWindow.BattleResult))
                                    requestedWindow = PSYWindow.None;

                                HideAllBut();
                                Show(PSYWindow.Background);
                                Show(PSYWindow.Donation, param);
                            }

                            break;

                        case ARPage.Hangar:
                            HangarLayout();
                            break;

                        case ARPage.Mail:

                            Show(PSYWindow.Mail);
                            break;

                        case ARPage.Map:

                            HideAllBut();
                            Show(PSYWindow.GlobalMap);
                            break;

                        case ARPage.MatchMaker:

                            HideAllBut();
                            Show(PSYWindow.MatchMaker);
                            Show(PSYWindow.Background);
                            break;

                        case ARPage.MonthBonus:

                            HideAllBut();
                            Hide(PSYWindow.Equipment);
                            Hide(PSYWindow.PanelBot);

                            Show(PSYWindow.Background);
                            Show(PSYWindow.MonthBonus, param);

                            break;

                        case ARPage.OurGames:

                            HideAllBut();
                            Show(PSYWindow.Background);
                            Show(PSYWindow.OurGames, param);
                            break;

                        case ARPage.Ranks:

                            // Same reasoning as Donation: clearing the request here stops the
                            // hidden BattleResult or RankUp from taking the next queued layout.
                            if (WindowExists(PSYWindow.BattleResult) ||
                                WindowExists(PSYWindow.RankUp))
                                requestedWindow = PSYWindow.None;

                            HideAllBut(
                                PSYWindow.Stat,
                                PSYWindow.StatPlayer,
                                PSYWindow.Background,
                                PSYWindow.Chat);

                            Show(PSYWindow.Background);
                            Show(PSYWindow.Ranks, param);
                            break;

                        case ARPage.Social:
                            Show(PSYWindow.Background);
                            Show(PSYWindow.Social);
                            break;

                        case ARPage.Upgrades:
                            HideAllButShow(PSYWindow.Upgrades, PSYWindow.Module);
                            break;

                        case ARPage.Settings:

                            // In the hangar, every window is hidden before Settings opens. In
                            // battle, the HUD is hidden instead, and when the battle has already
                            // ended nothing is shown, although page and prevPage have already been
                            // updated to Settings.
                            if (!IsBattle)
                            {
                                HideAllBut();
                            }
                            else
                            {
                                if (StaticType.GameController.Instance().BattleEnded)
                                    return;

                                BattleLayout(ButtleLayoutMode.Hidden);
                            }

                            Show(PSYWindow.Settings);
                            Show(PSYWindow.Background);
                            break;

                        case ARPage.Shop:

                            HideAllBut();

                            Show(PSYWindow.Shop);
                            Show(PSYWindow.Background);

                            // Matches the ShopTab handling, so opening the shop on the Ammunition
                            // slot also shows the Ammunition window.
                            switch (ARGUEStatic.CurrentSlotType)
                            {
                                case ConsumableSlotType.Ammunition:
                                    Show(PSYWindow.Ammunition);
                                    break;
                            }

                            break;

                        case ARPage.Stat:

                            // The statistics content's Me flag picks the player's own Stat window
                            // or the StatPlayer window for another player. The other player's view
                            // keeps Chat open underneath.
                            var content = param.Get<IUIStatistics>();

                            if (content.Me)
                            {
                                HideAllBut(PSYWindow.Background, PSYWindow.Stat);
                                Show(PSYWindow.Background);
                                Show(PSYWindow.Stat, param);
                            }
                            else
                            {
                                HideAllBut(PSYWindow.Background, PSYWindow.StatPlayer, PSYWindow.Chat);
                                Show(PSYWindow.StatPlayer, param);
                            }

                            break;

                        case ARPage.Tree:
                            HideAllBut(PSYWindow.TanksTree, PSYWindow.Background);
                            Show(PSYWindow.TanksTree);
                            Show(PSYWindow.Background);
                            break;
                    }

                    break;
            }
        }

        #region Battle

        /// <summary>
        /// Tab toggles UnitSelection, except while Settings is open. Esc runs battle
        /// back-navigation.
        /// </summary>
        private void BattleInput(ButtonKey key)
        {
            switch (key)
            {
                case ButtonKey.Tab:

                    if (!WindowExists(PSYWindow.Settings))
                        Layout(PSYParams.New(PSYWindow.UnitSelection, WindowShowCause.UserInput));

                    break;

                case ButtonKey.Esc:

                    NavigateBackBattle();

                    break;
            }
        }

        /// <summary>
        /// Checked in priority order. An open UnitSelection is toggled closed. Settings without a
        /// message box returns to the Battle page. EndBattle blocks back-navigation. Otherwise
        /// Settings opens.
        /// </summary>
        private void NavigateBackBattle()
        {
            if (PSYGUI.WindowExists(PSYWindow.UnitSelection))
            {
                Layout(PSYParams.New(PSYWindow.UnitSelection, WindowShowCause.UserInput));
            }
            else if (PSYGUI.WindowExists(PSYWindow.Settings) && !PSYGUI.WindowExists(PSYWindow.MessageBox))
            {
                Layout(ARPage.Battle);
            }
            else if (PSYGUI.WindowExists(PSYWindow.EndBattle))
            {
                return;
            }
            else
            {
                Layout(ARPage.Settings);
            }
        }

        /// <summary>
        /// An open Ranks window over a statistics window first returns to the Stat page with the
        /// current content. A Social window over the hangar is just hidden. After that the current
        /// page decides the step.
        /// </summary>
        private void NavigateBackHangar()
        {
            if (WindowExists(PSYWindow.Ranks))
            {
                if (WindowExists(PSYWindow.Stat) || WindowExists(PSYWindow.StatPlayer))
                {
                    Layout(ARPage.Stat, WndStat.Content.ToParam());
                    return;
                }
            }

            if (WindowExists(PSYWindow.Social) && page == ARPage.Hangar)
            {
                Hide(PSYWindow.Social);
                return;
            }

            switch (instance.page)
            {
                case ARPage.Mail:
                    // Closing Mail returns to Social by changing only the page field, with no
                    // layout.
                    Hide(PSYWindow.Mail);
                    page = ARPage.Social;
                    break;

                case ARPage.Rating:
                    break;

                case ARPage.Social:

                    // When Social was opened over BattleResult, Stat or Settings, only Social is
                    // hidden. The page is restored to Stat, then Settings, in that order, and
                    // stays Social when only BattleResult is underneath.
                    if (WindowExists(PSYWindow.BattleResult) ||
                        WindowExists(PSYWindow.Stat) ||
                        WindowExists(PSYWindow.Settings))
                    {
                        page = WindowExists(PSYWindow.Stat)
                            ? ARPage.Stat
                            : WindowExists(PSYWindow.Settings)
                                ? ARPage.Settings
                                : page;

                        Hide(PSYWindow.Social);
                    }
                    else
                    {
                        Layout(ARPage.Hangar);
                    }

                    break;

                case ARPage.Stat:

                    // Another player's statistics were opened from chat, so closing them sets the
                    // page back to Chat. One's own statistics return to the hangar.
                    if (!WndStat.Content.Me)
                    {
                        Hide(PSYWindow.StatPlayer);
                        page = ARPage.Chat;
                    }
                    else
                    {
                        Layout(ARPage.Hangar);
                    }

                    break;

                default:

                    // Back from the hangar itself asks for quit confirmation. A confirmed result
                    // reaches GameData.QuitGame through the MessageBoxResult handler.
                    if (page != ARPage.Hangar)
                    {
                        Layout(ARPage.Hangar);
                    }
                    else
                    {
                        PSYGUI.Event(
                            PSYEvent.MessageBox,
                            PSYParams.New(
                                MessageBoxType.Quit,
                                "UI_MB_QuitConfirmation_Title",
                                "UI_MB_QuitConfirmation_Text",
                                "UI_OK",
                                "UI_Cancel"));
                    }

                    break;
            }
        }

        /// <summary>
        /// Ignored entirely while the Locker window is up. Otherwise BackNavigation is raised after
        /// whichever branch ran.
        /// </summary>
        public static void NavigateBack()
        {
            if (PSYGUI.WindowExists(PSYWindow.Locker))
                return;

            if (IsBattle)
                instance.NavigateBackBattle();
            else
                instance.NavigateBackHangar();

            PSYGUI.Event(PSYEvent.BackNavigation);
        }

        #endregion

        /// <summary>
        /// Equipment is placed just below PanelBot in sibling order. Example: PanelBot at index 5
        /// puts Equipment at index 4, so PanelBot draws over it.
        /// </summary>
        private void Show(PSYWindow wnd)
        {
            Show(new[] { wnd });

            if (wnd == PSYWindow.Equipment)
            {
                windowStack[PSYWindow.Equipment].transform.SetSiblingIndex(windowStack[PSYWindow.PanelBot].transform.GetSiblingIndex() - 1);
            }
        }

        /// <summary>
        /// Open, Actuate or Enable animations announce WindowAppeared. A close animation of the
        /// requested window ends that request and takes the next queued layout.
        /// </summary>
        protected override void OnWindowAnimated(PSYWindow window, PSYAnimationEvent e)
        {
            if (e == PSYAnimationEvent.Open || e == PSYAnimationEvent.Actuate || e == PSYAnimationEvent.Enable)
            {
                PSYGUI.Event(PSYEvent.WindowAppeared, PSYParams.New(window));
            }

            if (window == requestedWindow && e == PSYAnimationEvent.Close)
            {
                requestedWindow = PSYWindow.None;

                ProceedLayoutQueue();
            }
        }

        /// <summary>
        /// Fades the Background widget's alpha to 0 over 2 s and leaves spectator mode. It also
        /// sets layoutCompletion to exactly the four windows shown below, so LayoutComplete fires
        /// once all four have inited.
        /// </summary>
        private void HangarLayout()
        {
            DOTween.To(() => view.GetWidget("Background").alpha, x => view.GetWidget("Background").SetAlpha(x), 0f, 2f).SetDelay(0f);
            spectator           = false;
            afterHangarLayout   = true;
            layoutCompPage      = ARPage.Hangar;
            layoutCompletion    = new List<PSYWindow> {PSYWindow.PanelBot, PSYWindow.PanelTop, PSYWindow.Equipment, PSYWindow.Hangar};

            HideAllBut(PSYWindow.Hangar);
            Show(PSYWindow.PanelBot);
            Show(PSYWindow.PanelTop);
            Show(PSYWindow.Equipment);
            Show(PSYWindow.Hangar);

            ARGUETools.EnableCursor(true);
        }

        #region Battle

        /// <summary>
        /// A Spectator request sets the sticky flag, and a later Normal request is swapped for
        /// Spectator while the flag stays set. PlayersTable, Spectator and Hidden all go to
        /// HideBattleLayout. Only Normal closes the overlays, shows the full HUD and raises
        /// BattleUIInited.
        /// </summary>
        private void BattleLayout(ButtleLayoutMode mode)
        {
            if (mode == ButtleLayoutMode.Spectator)
                spectator = true;
            else if (spectator && mode == ButtleLayoutMode.Normal)
                mode = ButtleLayoutMode.Spectator;

            battleLayotMode = mode;

            if (mode == ButtleLayoutMode.PlayersTable ||
                mode == ButtleLayoutMode.Spectator ||
                mode == ButtleLayoutMode.Hidden)
            {
                HideBattleLayout();
                return;
            }

            Hide(PSYWindow.Settings);
            Hide(PSYWindow.Background);
            Hide(PSYWindow.UnitSelection);

            EnableOrShow(PSYWindow.BattleIndicators);
            EnableOrShow(PSYWindow.BattleCenter);
            EnableOrShow(PSYWindow.BattleChatMessage);
            EnableOrShow(PSYWindow.BattleTurretRotationIndicator);

            // The turret joystick, move joystick, consumables and shooting widgets are shown only
            // on mobile. Desktop gets the compact consumables window instead.
            if (StaticType.Input.Instance().IsMobile)
                EnableOrShow(PSYWindow.BattleJoystickTurret);
            
            EnableOrShow(PSYWindow.BattleIndicatorCommands);
            EnableOrShow(PSYWindow.BattleEquipment);
            EnableOrShow(PSYWindow.BattleScoreOfCommand);
            EnableOrShow(PSYWindow.BattleChat);
            EnableOrShow(PSYWindow.BattleCaptureBases);
            EnableOrShow(PSYWindow.BattleAmmunition);

            if (StaticType.Input.Instance().IsMobile)
            {
                EnableOrShow(PSYWindow.BattleJoystick);
                EnableOrShow(PSYWindow.BattleConsumables);
                EnableOrShow(PSYWindow.BattleShooting);
            }
            else
            {
                EnableOrShow(PSYWindow.WndBattleConsumablesCompact);
            }
            
            EnableOrShow(PSYWindow.BattleBinoculars);
            EnableOrShow(PSYWindow.CruiseControl);
            EnableOrShow(PSYWindow.BattleMiniMap);
            EnableOrShow(PSYWindow.BattleDebuff);

            PSYGUI.Event(PSYEvent.BattleUIInited);
        }

        /// <summary>
        /// Control widgets are always disabled and chat hidden. The information widgets are
        /// disabled in Hidden and PlayersTable modes. In Spectator mode they stay enabled,
        /// BattleSpectator is added, and Settings, Background and UnitSelection are closed.
        /// </summary>
        private void HideBattleLayout()
        {
            if (battleLayotMode == ButtleLayoutMode.Spectator)
            {
                Hide(PSYWindow.Settings);
                Hide(PSYWindow.Background);
                Hide(PSYWindow.UnitSelection);
            }

            DisableWindow(PSYWindow.BattleEquipment);
            DisableWindow(PSYWindow.BattleAmmunition);
            DisableWindow(PSYWindow.BattleControls);
            DisableWindow(PSYWindow.BattleJoystick);
            DisableWindow(PSYWindow.BattleConsumables);
            DisableWindow(PSYWindow.WndBattleConsumablesCompact);
            DisableWindow(PSYWindow.BattleTurretRotationIndicator);
            DisableWindow(PSYWindow.BattleDebuff);
            DisableWindow(PSYWindow.BattleBinoculars);
            DisableWindow(PSYWindow.CruiseControl);
            DisableWindow(PSYWindow.BattleShooting);

            Hide(PSYWindow.BattleChat);


            if (battleLayotMode == ButtleLayoutMode.Hidden || battleLayotMode == ButtleLayoutMode.PlayersTable)
            {
                DisableWindow(PSYWindow.BattleIndicators);
                DisableWindow(PSYWindow.BattleCaptureBases);
                DisableWindow(PSYWindow.BattleScoreOfCommand);
                DisableWindow(PSYWindow.BattleIndicatorCommands);
                DisableWindow(PSYWindow.BattleMiniMap);
                DisableWindow(PSYWindow.BattleChatMessage);
                DisableWindow(PSYWindow.BattleSpectator);
                DisableWindow(PSYWindow.BattleCenter);
            }
            else if (battleLayotMode == ButtleLayoutMode.Spectator)
            {
                EnableOrShow(PSYWindow.BattleIndicators);
                EnableOrShow(PSYWindow.BattleCaptureBases);
                EnableOrShow(PSYWindow.BattleScoreOfCommand);
                EnableOrShow(PSYWindow.BattleIndicatorCommands);
                EnableOrShow(PSYWindow.BattleMiniMap);
                EnableOrShow(PSYWindow.BattleChatMessage);
                EnableOrShow(PSYWindow.BattleSpectator);
                EnableOrShow(PSYWindow.BattleCenter);
            }
        }

        /// <summary>
        /// Windows still in lockedWindows are not enabled or shown. Only WndActivatedAlpha or a
        /// clearing event frees them.
        /// </summary>
        protected override void EnableOrShow(PSYWindow wnd)
        {
            if (lockedWindows.Contains(wnd))
                return;

            base.EnableOrShow(wnd);
        }

        /// <summary>
        /// Windows that are absent or have no view are skipped.
        /// </summary>
        private void DisableWindow(PSYWindow wnd)
        {
            if (WindowExists(wnd) && windowStack[wnd].view != null)
                windowStack[wnd].view.Disable(false);
        }

        #endregion

        /// <summary>
        /// Windows whose view has no Open animation set raise WindowAppeared here directly. Those
        /// with one raise it from OnWindowAnimated when their Open animation event arrives.
        /// </summary>
        protected override void OnWindowOpened(PSYWindow wnd)
        {
            base.OnWindowOpened(wnd);

            if (windowStack[wnd].view.GetSet(PSYAnimationEvent.Open) == null)
                PSYGUI.Event(PSYEvent.WindowAppeared, PSYParams.New(wnd));
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void OnResolutionChange(PSYResolutionParams param)
        {
            base.OnResolutionChange(param);
            PSYDebug.Log(PSYDebug.Source.Temp, $"{param}");

            // A resolution clamped in Y makes the canvas match height (1), otherwise width (0).
            // The 3D loader is resized by the width percent only in the clamped case.
            uiStatic.Scaler.matchWidthOrHeight = param.clampedY ? 1 : 0f;

            if (param.clampedY)
            {
                animatedLoader.AdjustResolution(param.widthPercent);
            }
        }


        #endregion
    }
}
