/*
 * Draws the battle minimap. A shared list of map indicators becomes UI items placed on a masked
 * background. Unit items are moved every frame, base items show capture progress, and clicks on
 * the grid become map attention messages. Init measures the minimap, finds the two world corner
 * objects, derives the static world-to-pixel scale, pulls in existing indicators and subscribes to
 * the base dispatcher. The local indicators list and dictItemIndicator are kept in step by
 * AddUnitIndicator and RemoveUnitIndicatorItem. ARGUEStatic.IndicatorsDict holds the indicators
 * that other code registers for this window.
 */
using System.Collections.Generic;
using RENRELOR;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This class manages minimap indicators and map attention warnings. 
/// AddChild fuction instantiates various gameObjects using PSYView objects.
/// </summary>
public class WndBattleMiniMap : ARController, ISubscriber
{
    // class
    [SerializeField]
    private ARController panelTankIndicators; //panel of WndMiniMap with indicators
    /// <summary>
    /// Pixels per world unit on each axis, set in Init as the minimap size divided by the top-right
    /// corner's local position. Being static, every minimap instance and any reader share the last
    /// value written.
    /// </summary>
    public static float scaleKoefX = 1.0f; //koef scale MiniMap no mather the real coords in x
    public static float scaleKoefY = 1.0f; //koef scale MiniMap no mather the real coords in y
    /// <summary>
    /// Cached across instances: Init searches the scene for the corner objects only while the
    /// bottom-left one is still null.
    /// </summary>
    public static Transform realMapCornerBL; //real map left-bottom corner
    public static Transform realMapCornerTR; //real map right-top corner
    /// <summary>
    /// Minimap size in pixels, overwritten in Init from the background rect; the initial 355 holds
    /// only until then.
    /// </summary>
    public static float demensionsX = 355; //real map x size
    public static float demensionsY = 355; //real map y size


    [SerializeField] // show indicator, visible in inspector
    private List<IIndicator> indicators = new List<IIndicator>(); // all indicators in game
    [SerializeField]
    private float pixelsIndicatorUpToPer1000M = 1f;
    [SerializeField]
    private float constUp = 1f;

    private Dictionary<IIndicator, IUIItemIndicatorMap> dictItemIndicator = new Dictionary<IIndicator, IUIItemIndicatorMap>(); //dictionary: indicator - item for showing indicator on map minimap 
    [SerializeField]
    private Transform transformPanelForClick;     //transform of panel for clicking
    private PSYWidget backMask;



    private Vector2 positionPanelForClick; //current panel position
    /// <summary>
    /// Width of one grid cell. Init sets it to a tenth of the minimap width, giving the 10 by 10
    /// grid that numAtLetter labels.
    /// </summary>
    private float cellSize = 36f;  //one cell size in px, use for indicator moving
    /// <summary>
    /// Row labels for the click grid, indexed by row number counted from the top.
    /// </summary>
    private string[] numAtLetter = new string[]{"A","B","C","D","E","F","G","H","I","J"};


    public string Description
    {
        get { return "[CapturingPanel] " + name; }
        set { name = value; }
    }

    /// <summary>
    /// Handles base dispatcher messages. On a capture it walks only the base indicators and sets
    /// the capture progress on the item whose BaseID matches the id in the message.
    /// </summary>
    public void Reaction(Message type, params object[] parameters)
    {
        switch (type)
        {
            case Message.CaptureBase:
                int baseID = parameters.Get<int>(0);
                IBaseIndicator currentIndicator = null;

                for (int i = 0; i < indicators.Count; i++)
                {
                    if (indicators[i].CurrentTypeMapIndicator != TypeMapIndicator.Base)
                        continue;

                    currentIndicator = (IBaseIndicator)indicators[i];
                    if (currentIndicator.BaseID == baseID)//If base indicator has the same id, which captured, set progress
                        dictItemIndicator[currentIndicator].ProgressBar = parameters.Get<float>(0);
                }
                break;
        }
    }

    protected override void Init()
    {
        base.Init();

        backMask = panelTankIndicators.view.GetWidget("Background");
        // The first plain child's Background gives the minimap's pixel size; a 360 px wide minimap
        // gives 36 px cells.
        Vector2 minimapDemensions = GetChild(PSYItem.None, 0).view.GetWidget("Background").Rect.sizeDelta;
        cellSize = minimapDemensions.x / 10;
        demensionsX = minimapDemensions.x;
        demensionsY = minimapDemensions.y;

        // Shows the current map's minimap image on the background that every indicator item is
        // parented to.
        backMask.Set(StaticContainer.SceneManager.CurrentMap.Minimap, false);

        if (realMapCornerBL == null)
        {
            GameObject MapCornerBL = GameObject.Find("MapCornerBL");
            GameObject MapCornerTR = GameObject.Find("MapCornerTR");
            // Without both corners no scale can be derived, so the minimap stops here and never
            // loads indicators or subscribes.
            if (MapCornerBL == null || MapCornerTR == null)
            {
                DT.LogError("Cant find corner objects for minimap. Disabling it...");
                return;
            }
            realMapCornerBL = MapCornerBL.transform;
            realMapCornerTR = MapCornerTR.transform;
        }

        // Only the top-right corner's local position enters the scale. For example, a 360 px
        // minimap with the corner at x = 1200 gives 0.3 px per unit. Abs keeps the factor positive
        // for negative corner coordinates.
        scaleKoefX = Mathf.Abs(demensionsX / (realMapCornerTR.transform.localPosition.x));
        scaleKoefY = Mathf.Abs(demensionsY / (realMapCornerTR.transform.localPosition.z));

        AddIndicator();

        // Removing before adding keeps a single subscription when Init runs again.
        StaticType.BaseDispatcher.RemoveSubscriber(this);
        StaticType.BaseDispatcher.AddSubscriber(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Drops the dispatcher subscription so capture messages stop reaching a destroyed window.
        StaticType.BaseDispatcher.RemoveSubscriber(this);
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            // The minimap is hidden while the unit selection window is open and shown again when
            // that window closes.
            case PSYEvent.WindowOpened:
                PSYWindow window = param.Get<PSYWindow>(0);
                if (window == PSYWindow.UnitSelection)                
                    if (view.isEnabled)                    
                        view.Disable();
                break;
            case PSYEvent.WindowClosed:
                // Once the battle has ended, closing unit selection leaves the minimap hidden.
                if (StaticType.GameController.Instance<IGameController>().BattleEnded) //HOTFIX 0001045: Assert on closing WndUnitSelection (on BattleEnd)
                    return;
                else
                {
                    window = param.Get<PSYWindow>(0);
                    if (window == PSYWindow.UnitSelection)                    
                        if (view.isEnabled == false)
                            view.Enable();
                }
                break;
            case PSYEvent.RemoveUnitIndicator:
                if (param.Get<List<PSYWindow>>(0).Contains(PSYWindow.BattleMiniMap))                                    
                    RemoveIndicator(param.Get<IIndicator>(0));                
                break;
            // A minimap ping draws a warning at its grid point. Any other message from a unit that
            // is not the player's own and has an item on the map is passed to that unit item, with
            // the chat state added for text messages.
            case PSYEvent.ChatMessage:
                ChatMessage msg = param.Get<ChatMessage>(0);
                if (msg == ChatMessage.MiniMap)
                {
                    Vector2 point = param.Get<Vector2>(0);
                    ShowWarning(point);
                }
                // A minimap ping without an indicator returns here, after its warning has already
                // been shown.
                IIndicator indicator = param.Get<IIndicator>(0);
                if (indicator == null || indicator.IsMine)
                    return;

                if (msg != ChatMessage.MiniMap && dictItemIndicator.ContainsKey(indicator))
                {
                    PSYParams parameters = new PSYParams();
                    parameters.Add(false);
                    parameters.Add(msg);
                    if (msg == ChatMessage.TextMessage)
                        parameters.Add(StateUnitIndicator.UnitSendMessageForChat);
                    ((ItemBattleMapIndicatorAnyUnit)dictItemIndicator[indicator]).Setup(parameters);
                }
                break;

            // Both a new battle unit and an add request from other code simply re-pull the shared
            // list; indicators already shown are skipped.
            case PSYEvent.UnitBattleGot:
                AddIndicator();
                break;
            case PSYEvent.AddIndicator:
                if (param.Get<List<PSYWindow>>(0).Contains(PSYWindow.BattleMiniMap))                
                    AddIndicator();                
                break;
        }
    }

    /// <summary>
    /// Attention warning show for point on miniMap
    /// </summary>
    private void ShowWarning(Vector2 pos)
    {
        // Grid coordinates become pixels by multiplying by cellSize, with y negated because rows
        // count downward from the top. Cell (3, 1) with 36 px cells lands at (108, -36).
        var child = panelTankIndicators.AddChild(PSYItem.BattleMapIndicatorWarning, backMask.Rect, string.Empty);
        child.Rect.anchoredPosition = new Vector2((int)pos.x * cellSize, (int)pos.y * cellSize * -1);

        child.view.Kill();
    }

    /// <summary>
    /// Function adds to minimap indicators from [WndMiniMap] list indicators.
    /// </summary>
    public void AddIndicator()
    {
        // Creates the shared list for this window on first use, so other code and this method read
        // the same list.
        if (ARGUEStatic.IndicatorsDict.ContainsKey(PSYWindow.BattleMiniMap) == false)
            ARGUEStatic.IndicatorsDict.Add(PSYWindow.BattleMiniMap, new List<IIndicator>());

        List<IIndicator> indicators = ARGUEStatic.IndicatorsDict[PSYWindow.BattleMiniMap];
        for (int i = 0; i < indicators.Count; i++)        
            AddUnitIndicator(indicators[i]);        
    }

    /// <summary>
    /// Removes both the UI item and the shared-list entry, so a later AddIndicator call does not
    /// bring the indicator back.
    /// </summary>
    public void RemoveIndicator(IIndicator indicator)
    {
        RemoveUnitIndicatorItem(indicator);
        if (ARGUEStatic.IndicatorsDict == null || ARGUEStatic.IndicatorsDict.ContainsKey(PSYWindow.BattleMiniMap) == false)
            return;
        ARGUEStatic.IndicatorsDict[PSYWindow.BattleMiniMap].Remove(indicator);
    }

    /// <summary>
    /// Every frame checks indicator position change and updates its position on minimap.
    /// </summary>
    protected virtual void Update()
    {
        // No indicator positions move until the player has a unit in battle.
        if (!StaticContainer.BattleController.CurrentUnit)
            return;

        UpdatePositionIndicator();
    }

    /// <summary>
    /// updates position of every visible non-base indicator on minimap
    /// </summary>
    private void UpdatePositionIndicator()
    {
        if (indicators.Count == 0)
            return;

        for (int i = 0; i < indicators.Count; i++)
        {
            // Bases are not moved each frame. Items whose indicator is missing or hidden keep
            // their last position.
            if (indicators[i].CurrentTypeMapIndicator == TypeMapIndicator.Base)
                continue;

            IIndicator indicator = dictItemIndicator[indicators[i]].Indicator;
            if (indicator == null || indicator.IsHidden)
                continue;

            dictItemIndicator[indicators[i]].UpdateItemPosition();    
        }
    }



    /// <summary>
    /// Adds $indicator to the list indicator for showing
    /// </summary>
    /// <param name="indicator"> indicator for adding</param>
    public void AddUnitIndicator(IIndicator indicator)
    {
        if (indicators.Contains(indicator))
            return;

        IUIItemIndicatorMap newIndicatorItem = null;
        PSYParams parameters = new PSYParams();
        // The indicator's type picks which item prefab is created under the background; a type not
        // listed leaves the item null.
        switch (indicator.CurrentTypeMapIndicator)
        {
            case TypeMapIndicator.AnyUnit:
                newIndicatorItem = (ItemBattleMapIndicatorAnyUnit)(panelTankIndicators.AddChild(PSYItem.BattleMapIndicatorAnyUnit, backMask.Rect, string.Empty));
                break;
            case TypeMapIndicator.MineUnit:
                newIndicatorItem = (ItemBattleMapIndicatorMineUnit)(panelTankIndicators.AddChild(PSYItem.BattleMapIndicatorMineUnit, backMask.Rect, string.Empty));

                break;
            case TypeMapIndicator.Base:
                newIndicatorItem = (ItemBattleBaseIndicatorForMiniMap)(panelTankIndicators.AddChild(PSYItem.BattleBaseIndicatorForMiniMap, backMask.Rect, string.Empty));

                break;
            case TypeMapIndicator.Common:
                newIndicatorItem = (ItemBattleMapIndicatorCommonTarget)(panelTankIndicators.AddChild(PSYItem.BattleCommonIndicatorForMiniMap, backMask.Rect, string.Empty));
                break;
        }
            // Setup receives true followed by the indicator; the chat path in PSYEventHandler
            // passes false with a message instead.
            parameters.Add(true);
            parameters.Add(indicator);
            if (newIndicatorItem != null)            
                newIndicatorItem.Setup(parameters);
     
        // The indicator is recorded even when no item was created, so later calls for it are
        // skipped as duplicates.
        dictItemIndicator.Add(indicator, newIndicatorItem);
        indicators.Add(indicator);
    }


    /// <summary>
    /// Removes indicator from MiniMap.
    /// </summary>
    /// <param name="indicator"> indicator for deleting</param>
    public void RemoveUnitIndicatorItem(IIndicator indicator)
    {
        IUIItemIndicatorMap tempIndicator = null;
        dictItemIndicator.TryGetValue(indicator, out tempIndicator);

        // Unknown indicators, and ones stored without an item, are ignored.
        if (tempIndicator == null) 
            return;       

        // Only unit and common items are killed here; a base item is only dropped from the
        // dictionary and the list below.
        switch (indicator.CurrentTypeMapIndicator)
        {
            case TypeMapIndicator.AnyUnit:
                ItemBattleMapIndicatorAnyUnit indicatorForDestroy = tempIndicator as ItemBattleMapIndicatorAnyUnit;
                if (indicatorForDestroy != null)
                {
                    indicatorForDestroy.view.Kill();
                }
                break;
            case TypeMapIndicator.MineUnit:
                ItemBattleMapIndicatorMineUnit indicatorForDestroyMine = tempIndicator as ItemBattleMapIndicatorMineUnit;
                if (indicatorForDestroyMine != null)
                {
                    indicatorForDestroyMine.view.Kill();
                }
                break;
            case TypeMapIndicator.Common:
                ItemBattleMapIndicatorCommonTarget indicatorForDestroyCommon = tempIndicator as ItemBattleMapIndicatorCommonTarget;
                if (indicatorForDestroyCommon != null)
                {
                    indicatorForDestroyCommon.view.Kill();
                }
                break;
        }

        dictItemIndicator.Remove(indicator);
        indicators.Remove(indicator);
    }
    
    /// <summary>
    /// Is called when element in PSYWindow is clicked. Converts the click point on the map panel into a grid cell and sends a map attention message.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        // Spectators cannot send map pings.
        if (StaticType.MainCamera.Instance<IMainCamera>().SpectatorMode)
            return;
        

        if (e.controller.name == "PanelForClick")
        {            
            positionPanelForClick = transformPanelForClick.position;
            PointerEventData ed = e.param.Get<PointerEventData>(0);
            // Offset of the click from the click panel's position, with y flipped so it grows
            // downward like the grid rows.
            var pos = new Vector2(ed.position.x - positionPanelForClick.x, positionPanelForClick.y - ed.position.y);
            
            // Scales screen pixels to canvas units so the offset matches cellSize.
            pos *= StaticContainer.UI.CanvasCoefficient;
            
            // Each axis becomes the index of the cell it falls in. With 36 px cells, x = 100
            // gives 2 and y = 50 gives 1.
            var newCoor = new Vector2(Mathf.FloorToInt(pos.x / cellSize), Mathf.FloorToInt(pos.y / cellSize));
            
            PSYParams attentionWarning = new PSYParams();            
            attentionWarning.Add(ButtonKey.MiniMap);
            // The text names the cell as row letter then column number, so the example above reads
            // B2. The cell coordinates also travel as a parameter.
            attentionWarning.Add(PSYGUI.Localize("UI_Chat_MapAttention") + " " + numAtLetter[(int)newCoor.y] + (int)newCoor.x);
            attentionWarning.Add(newCoor.ToParam());            
            PSYGUI.Event(PSYEvent.Button, attentionWarning);
        }        
    }
}
