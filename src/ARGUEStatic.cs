/*
 * Bridges two event systems for the game's UI canvas. One is a Message-based subscriber model that
 * other components registered in StaticContainer use. The other is the PSYEvent bus that
 * PSYManager and PSYGUI use. Reaction turns incoming Messages into PSYEvents through the
 * serialized converter table and forwards them to PSYGUI. PSYEventHandler updates the shared
 * selection state (current unit, slot, shop and template consumables, players, indicators), then
 * maps the event back to a Message and broadcasts it to this component's own subscribers. Most of
 * that state lives in a static ARGUEHangarData, so SetData must supply an instance before the
 * forwarding static properties are read. Awake registers the instance and caches canvas parts,
 * Start subscribes, and OnDestroy undoes both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;

using PSY2;
using RENRELOR;
using CONSOLE = RENRELOR.CONSOLE;

public class ARGUEStatic : MonoBehaviour, IUI, IPSYEventHandler
{
    /// <summary>
    /// Multiplier applied to the CanvasScaler reference resolution while PCScale is on; with 1.5, a
    /// 1280x720 reference becomes 1920x1080.
    /// </summary>
    [SerializeField]
    private float pcResolutionFactor = 1.5f;

    /// <summary>
    /// Each entry is looked up in StaticContainer in Start and this component subscribes to it;
    /// OnDestroy unsubscribes from the same list.
    /// </summary>
    [SerializeField]
    private StaticType[] staticSenders;

    /// <summary>
    /// Messages for which Reaction writes an error-level log with its parameters; only messages
    /// that get past the converter and DataType filters reach that check.
    /// </summary>
    [SerializeField]
    private List<Message> debugMessages;
    /// <summary>
    /// Newest-first history, capped at ten entries by AddDebug.
    /// </summary>
    List<string> debugStrings = new List<string>();

    [SerializeField]
    private bool isSteam;

    private Canvas canvas;
    private RectTransform canvasRect;
    private CanvasScaler canvasScaler;

    bool pcScale;
    public bool PCScale
    {
        get { return pcScale; }
        // Does nothing on the "uwp" platform. The equality check keeps the multiply and divide
        // paired, so setting true twice cannot compound the factor.
        set
        {
            if (ExtensionMethods.Instance<IDevelopmentData>(StaticType.DevelopmentData).Platform == "uwp")
                return;

            if (value == pcScale)
                return;

            pcScale = value;
            if (pcScale)
            {
                Scaler.referenceResolution *= pcResolutionFactor;
                PSYGUI.ResolutionScale = pcResolutionFactor;
            }
            else
            {
                Scaler.referenceResolution /= pcResolutionFactor;
                PSYGUI.ResolutionScale = 1f;
            }
        }
    }

    public float PCResolutionFactor { get { return pcResolutionFactor; } }

    
    /// <summary>
    /// Seconds-style countdown, decremented on every Sec1 update. FullScreenSale handling lowers it
    /// to the smallest sale Time, or resets it once it has reached zero or below.
    /// </summary>
    public int FullScreenSaleMinTime { get; set; }

    public List<IUIFullScreenSale> FullScreenSale { get; set; }

    public bool CriticalTime { get; set; }
    
    /// <summary>
    /// Converts screen pixels to canvas units by blending the width and height ratios with
    /// matchWidthOrHeight. With a 1920x1080 reference on a 1920x540 screen at match 0.5, the ratios
    /// are 1 and 2, giving 1.5.
    /// </summary>
    public float CanvasCoefficient
    {
        get
        {
            Vector2 scale = canvasScaler.referenceResolution;
            return Mathf.Lerp(scale.x / Screen.width, scale.y / Screen.height, canvasScaler.matchWidthOrHeight);
        }
    }

    /// <summary>
    /// Set only by a UnitBattleCreated message whose unit IsMine; foreign units never overwrite it.
    /// </summary>
    static IUnitBehaviour currentBattleUnit;
    public static IUnitBehaviour CurrentBattleUnit
    {
        get { return currentBattleUnit; }
    }

    static ARGUEHangarData data;
    /// <summary>
    /// Logs an error when no data is set but still returns null. CurrentUnit and the other
    /// forwarding properties therefore need SetData to have stored a non-null instance first.
    /// </summary>
    static ARGUEHangarData Data
    {
        get
        {
            if (data == null)
                PSYDebug.Error(PSYDebug.Source.Temp, "UI data instance doesn't exist!");
            return data;
        }
    }

    public CanvasScaler Scaler
    {
        get { return canvasScaler; }
    }

    public bool IsSteam
    {
        get { return isSteam; }
    }

    /// <summary>
    /// Replaces the shared data. Clearing it first unhooks the old current unit, and DataInited is
    /// raised only outside battle with a non-null instance.
    /// </summary>
    public static void SetData(ARGUEHangarData data)
    {
        // This must run before the assignment, because CurrentUnit still reads the old data here;
        // once data is replaced, the old unit can no longer be reached to unsubscribe it.
        if (data == null && ARGUEStatic.data != null)
        {
            if (CurrentUnit != null)
            {
                CurrentUnit.RemoveSubscriber(StaticContainer.UI);
                StaticContainer.UI.RemoveSubscriber(CurrentUnit);
            }
        }

        PSYDebug.Log(PSYDebug.Source.Temp, "DATA SET");
        ARGUEStatic.data = data;

        if (data != null && data.isBattle)
        {
            FillBattleData();
        }

        // FirstInit is static and cleared after the first call whatever the outcome. If that first
        // call passes null or battle data, no DataInited ever carries true.
        if (!ARGUEManager.IsBattle && data != null)
            PSYGUI.Event(PSYEvent.DataInited, PSYParams.New(FirstInit));
        FirstInit = false;
    }

    /// <summary>
    /// World position goes to screen pixels through the main camera; the Vector2 conversion drops
    /// depth before scaling by CanvasCoefficient. A screen point (480,270) with coefficient 2 gives
    /// (960,540).
    /// </summary>
    public Vector2 WorldToCanvasPoint(Vector3 targetPosition)
    {
        Vector2 screen = StaticContainer.MainCamera.Camera.WorldToScreenPoint(targetPosition);
        return screen * CanvasCoefficient;
    }

    //IStatic //IUI
    public StaticType StaticType { get { return StaticType.UI; } }
    /// <summary>
    /// Registers as StaticType.UI so other code can reach it through StaticContainer; Awake and
    /// OnDestroy pair this with DeleteInstance.
    /// </summary>
    public void SaveInstance()
    {
        StaticContainer.Set(StaticType.UI, this);
    }
    public void DeleteInstance()
    {
        StaticContainer.Set(StaticType.UI, null);
    }

    public string Description
    {
        get { return "[ARGUEStatic]" + name; }
        set { name = value; }
    }

    /// <summary>
    /// Created on first access, so AddSubscriber and Event work before any explicit setup.
    /// </summary>
    List<ISubscriber> subscribers = null;
    public List<ISubscriber> Subscribers
    {
        get
        {
            if (subscribers == null)
            {
                subscribers = new List<ISubscriber>();
            }
            return subscribers;
        }
    }

    /// <summary>
    /// Adding the same subscriber twice is ignored, so it gets one Reaction per Event.
    /// </summary>
    public void AddSubscriber(ISubscriber subscriber)
    {
        if (Subscribers.Contains(subscriber))
            return;
        Subscribers.Add(subscriber);
    }

    public void RemoveSubscriber(ISubscriber subscriber)
    {
        Subscribers.Remove(subscriber);
    }

    /// <summary>
    /// Subscribers are called in insertion order, and Count is re-read on each pass.
    /// </summary>
    public void Event(Message message, params object[] _parameters)
    {
        for (int i = 0; i < Subscribers.Count; i++)
            Subscribers[i].Reaction(message, _parameters);
    }

    /// <summary>
    /// Button and Axis return at once and never reach PSYGUI. The CameraMode cheat hides the whole
    /// UI object for modes 0 and 2. A UnitBattleCreated message for a unit that is not the player's
    /// is dropped entirely.
    /// </summary>
    public void Reaction(Message message, params object[] parameters)
    {
        switch (message)
        {
            case Message.Button:
                return;
            case Message.Axis:
                return;
            case Message.Cheat:
                var cheatType = parameters.Get<CONSOLE.Cheat>(0);
                switch (cheatType)
                {
                    case CONSOLE.Cheat.CameraMode:
                        var cameraMode = (int)parameters.Get<float>(0);
                        if (cameraMode == 0 || cameraMode == 2)
                            gameObject.SetActive(false);
                        else
                            gameObject.SetActive(true);
                        break;
                }

                break;
            case Message.UnitBattleCreated:
                var battleUnit = parameters.Get<IUnitBehaviour>(0);
                if (!battleUnit.IsMine)
                    return;

                currentBattleUnit = battleUnit;

                break;
        }

        // The Message's integer value is the key into the converter table; unmapped messages, and
        // those mapped to None, stop here.
        int pseIndex = -1;
        if (!converter.Dictionary.TryGetValue((int)message, out pseIndex))
        {
            return;
        }
        PSYEvent pse = (PSYEvent)pseIndex;

        if (pse == PSYEvent.None)
            return;

        // Data request and response traffic is forwarded only when its first DataType parameter is
        // UI.
        if (pse == PSYEvent.DataRequest || pse == PSYEvent.DataResponse)
            if (parameters.Get<DataType>(0) != DataType.UI)
            {
                return;
            }

        if (debugMessages.Contains(message))
            Debug.LogErrorFormat(this, "UI Reaction on '{0}' with parameters: {1}", message, parameters.ToFullString());

        // The original parameters are wrapped unchanged for the PSYGUI bus.
        PSYGUI.Event(pse, PSYParams.New(parameters));
    }

    public bool IsEmpty { get { return false; } }

    /// <summary>
    /// Looks up the AudioListener on this object on every call, so one must be attached.
    /// </summary>
    public void EnableListener(bool value)
    {
        GetComponent<AudioListener>().enabled = value;
    }

    /// <summary>
    /// Maps Message integers (keys) to PSYEvent integers (values). Reaction looks up by key, and
    /// PSYEventHandler searches by value for the way back.
    /// </summary>
    [SerializeField]
    ARGUEConverter converter;

    public Canvas Canvas
    {
        get { return canvas; }
    }

    public RectTransform CanvasRect
    {
        get { return canvasRect; }
    }
    //IStatic end

    void Awake()
    {
        // Registered during Awake, so the container holds the UI before Start methods run.
        SaveInstance();

        // Canvas, RectTransform and CanvasScaler must be on this object; Scaler, CanvasCoefficient
        // and PCScale depend on these cached references.
        canvas = GetComponent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
        canvasScaler = canvas.GetComponent<CanvasScaler>();
    }

    void Start()
    {
        // Each sender type must already be registered in StaticContainer when Start runs.
        for (int i = 0; i < staticSenders.Length; i++)
        {
            StaticContainer.Get(staticSenders[i]).AddSubscriber(this);
        }

        PSYManager.AddSubscriber(this);
        PSYManager.OnUpdateEvent.AddListener(PSYUpdateHandler);
    }

    /// <summary>
    /// Only the one-second tick counts down the sale timer; other update types are ignored.
    /// </summary>
    void PSYUpdateHandler(PSYUpdateType type)
    {
        if (type != PSYUpdateType.Sec1)
        {
            return;
        }
        FullScreenSaleMinTime -= 1;
    }

    /// <summary>
    /// Reverses Start, SaveInstance and FillHangarData. Reading Data here logs an error when no
    /// data was ever set.
    /// </summary>
    void OnDestroy()
    {
        PSYManager.OnUpdateEvent.RemoveListener(PSYUpdateHandler);
        PSYManager.RemoveSubscriber(this);

        DeleteInstance();

        for (int i = 0; i < staticSenders.Length; i++)
        {
            StaticContainer.Get(staticSenders[i]).RemoveSubscriber(this);
        }

        if (Data != null && CurrentUnit != null)
        {
            CurrentUnit.RemoveSubscriber(this);
            RemoveSubscriber(CurrentUnit);
        }
    }

    /// <summary>
    /// Static, so it spans every instance and scene of the process.
    /// </summary>
    static bool FirstInit = true;

    /// <summary>
    /// Static selection state shared by all UI code; the properties below wrap these fields and log
    /// changes.
    /// </summary>
    static public int _CurrentSlotIndex = -1;
    static public int _CurrentSlotID = -1;
    static public ConsumableSlotType _CurrentSlotType;

    static int _ShopConsumableID = -1;
    /// <summary>
    /// Built lazily by FillConsumablesSlotGroupStartID and never rebuilt afterwards.
    /// </summary>
    static List<int> consumablesSlotGroupStartIndex;

    /// <summary>
    /// Cleared by ToHangar. Until the next DataInited, every other event skips the state switch but
    /// is still translated back into a Message below.
    /// </summary>
    public static bool ModelInteraction = true;
    public void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        bool toInteract = true;
        if (e == PSYEvent.DataInited)
            ModelInteraction = true;
        else
        {
            if (ModelInteraction == false)
                toInteract = false;
        }

        if (toInteract)
            switch (e)
            {
                // For ammunition, the matching template is found by linear search, with the last
                // match winning. The unit's own copy is then looked up, so the ID must match or a
                // template must already be set.
                case PSYEvent.BuyConsumable:
                    if (param.Get<ConsumableSlotType>(0) == ConsumableSlotType.Ammunition)
                    {
                        for (int i = 0; i < Consumables.Count; i++)
                            if (Consumables[i].ID == param.Get<int>(0))
                            {
                                CurrentTemplateConsumable = Consumables[i];
                                CTCParameters = CurrentTemplateConsumable.UIParameters;
                            }

                        CurrentUnitConsumable = UnitConsumables.FirstOrDefault(x => x.ID == CurrentTemplateConsumable.ID);
                    }
                    break;
                // After a purchase, the unit's copy is re-read for the template already selected,
                // and the parameters are refreshed.
                case PSYEvent.ConsumableBought:
                    CurrentUnitConsumable = UnitConsumables.FirstOrDefault(x => x.ID == CurrentTemplateConsumable.ID);
                    CTCParameters = CurrentTemplateConsumable.UIParameters;
                    break;
                // Takes the main data's selected hangar unit and links it with this UI in both
                // directions.
                case PSYEvent.DataInited:
                    CurrentUnit = (IUIUnit)StaticContainer.MainData.SelectedHangarUnit;
                    if (CurrentUnit != null)
                        FillHangarData();
                    break;
                // If the unit already has a consumable in the chosen slot, the shop shows that
                // one. Otherwise it shows the first consumable of the slot type that fits this
                // unit (an empty Units list means any unit) and that the unit does not own.
                // Camouflages and decals are sorted for the unit first. If nothing qualifies,
                // ShopConsumableID keeps its previous value.
                case PSYEvent.EquipmentSlotSelected:
                    CurrentSlotIndex = param.Int;
                    CurrentSlotID = StaticContainer.MainData.GetSlotIDByCommonNumber(param.Int);
                    CurrentSlotType = StaticContainer.MainData.GetSlotTypeByNumber(param.Int);

                    var firstValidConsumable = GetCurrentSlotConsumable;

                    if (firstValidConsumable != null)
                    {
                        ShopConsumableID = firstValidConsumable.ID;
                    }
                    else
                    {
                        var list = Consumables.Where(x => x.SlotType == CurrentSlotType).ToList();

                        if (CurrentSlotType == ConsumableSlotType.Camouflages ||
                            CurrentSlotType == ConsumableSlotType.Decals)
                            list.Sort((IUnitHangar)CurrentUnit);

                        list = list.Where(x => x.Units.Count == 0 || x.Units.Contains(CurrentUnit.ID)).ToList();
                        for (int i = 0; i < list.Count; i++)
                            if (!UnitConsumablesContains(list[i].ID))
                            {
                                ShopConsumableID = list[i].ID;
                                break;
                            }
                    }
                    break;
                case PSYEvent.ToHangar:
                    ModelInteraction = false;
                    break;
                case PSYEvent.PlayerConnected:
                    UpdatePlayers(param.Get<List<IUIPlayer>>(0));
                    break;
                // Shop slots set the index and ID only; the slot type comes separately from
                // ShopTab.
                case PSYEvent.ShopSlotClicked:
                case PSYEvent.ShopSlotForced:
                    CurrentSlotIndex = param.Int;
                    CurrentSlotID = StaticContainer.MainData.GetSlotIDByCommonNumber(param.Int);
                    break;
                case PSYEvent.ShopTab:
                    CurrentSlotType = param.Get<ConsumableSlotType>(0);
                    break;
                // Acts only when the unit really changes. The old unit is unhooked before the new
                // one is fetched and hooked.
                case PSYEvent.UnitHangarSelected:
                    if (CurrentUnit == null || CurrentUnit.ID != param.Int)
                    {
                        if (CurrentUnit != null)
                        {
                            CurrentUnit.RemoveSubscriber(this);
                            RemoveSubscriber(CurrentUnit);
                        }
                        CurrentUnit = (IUIUnit)StaticContainer.MainData.GetUnitHangar(param.Int);
                        FillHangarData();
                    }
                    break;
                // The unit ID is read from the second parameter; unlike the hangar path, no
                // subscription is made.
                case PSYEvent.UnitBattleGot:
                    var id = param.Get<int>(1);

                    CurrentUnit = (IUIUnit)StaticContainer.MainData.GetUnitBattle(id);
                    break;
                // Only consumable items change the template selection; other bottom items pass
                // through untouched.
                case PSYEvent.BottomItemClicked:
                case PSYEvent.BottomItemForced:
                    if (param.Get<IUIItemBottom>(0) is IUIConsumable)
                    {
                        CurrentTemplateConsumable = param.Get<IUIConsumable>(0);
                        CTCParameters = CurrentTemplateConsumable.UIParameters;
                        CurrentUnitConsumable = UnitConsumables.FirstOrDefault(x => x.ID == CurrentTemplateConsumable.ID);
                    }
                    break;
                // Each sale requests its own layout window. With the timer at 0 and sale times 300
                // then 120, it becomes 300 and then 120; a timer of 50 stays 50 against a 300
                // sale.
                case PSYEvent.FullScreenSale:
                    FullScreenSale = param.Get<List<IUIFullScreenSale>>(0);
                    if (FullScreenSale == null || FullScreenSale.Count == 0) break;
                    PSYDebug.Log(PSYDebug.Source.Temp, "{0}", FullScreenSale.Count);
                    for (int i = 0; i < FullScreenSale.Count;i++)
                    {
                        if (FullScreenSaleMinTime <= 0 || FullScreenSaleMinTime > FullScreenSale[i].Time)
                            FullScreenSaleMinTime = FullScreenSale[i].Time;
                        string[] testArray = FullScreenSale[i].Description;
                        PSYDebug.Log(PSYDebug.Source.Temp, "{0} {1}", i, FullScreenSale[i].Description != null ? testArray[0] : "Null");
                        PSYGUI.Event(PSYEvent.LayoutRequest, PSYParams.New(PSYWindow.FullScreenSale, FullScreenSale[i]));
                    }
                    break;
                case PSYEvent.AddIndicator:
                    AddIndicator(param.Get<IIndicator>(0), param.Get<List<PSYWindow>>(0));
                    break;
                case PSYEvent.RemoveUnitIndicator:
                    RemoveUnitIndicator(param.Get<IUnitIndicator>(0), param.Get<List<PSYWindow>>(0));
                    break;
            }

        // Reverse lookup through the converter. Events with no Message mapping, or mapped to None,
        // are not rebroadcast.
        if (!converter.Dictionary.ContainsValue((int)e))
            return;

        var msg = (Message)converter.Dictionary.GetKeyByValue((int)e);
        if (msg == Message.None)
            return;

        Event(msg, param.GetParam());
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries not yet visited. IDs already known are
    /// removed from the caller's list itself, and the rest are appended. Duplicates within the
    /// incoming list are not filtered.
    /// </summary>
    void UpdatePlayers(List<IUIPlayer> list)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            bool exist = false;
            for (int j = 0; j < Players.Count; j++)
            {
                if (Players[j].ID == list[i].ID)
                {
                    exist = true;
                    break;
                }
            }
            if (!exist)
                PSYDebug.Log(PSYDebug.Source.Temp, "PLAYER INFO RECEIVED {0} {1}", list[i].ID, list[i].Name);
            else
                list.RemoveAt(i);
        }

        Players.AddRange(list);
    }

    /// <summary>
    /// Creates the per-window list on first use; the same indicator can be added more than once.
    /// </summary>
    void AddIndicator(IIndicator unitIndicator, List<PSYWindow> wnds)
    {
        for (int i = 0; i < wnds.Count; i++)
        {
            if (!IndicatorsDict.ContainsKey(wnds[i]))
                IndicatorsDict.Add(wnds[i], new List<IIndicator>());

            IndicatorsDict[wnds[i]].Add(unitIndicator);
        }
    }

    /// <summary>
    /// Returns quietly when there is no data, and skips windows that have no list.
    /// </summary>
    void RemoveUnitIndicator(IUnitIndicator unitIndicator, List<PSYWindow> wnds)
    {
        if (IndicatorsDict == null)
            return;

        for (int i = 0; i < wnds.Count; i++)
        {
            if (!IndicatorsDict.ContainsKey(wnds[i]))
                continue;

            IndicatorsDict[wnds[i]].Remove(unitIndicator);
        }
    }

    /// <summary>
    /// This setter and the two below log only on a real change.
    /// </summary>
    public static int CurrentSlotIndex
    {
        get { return _CurrentSlotIndex; }
        set
        {
            if (_CurrentSlotIndex == value)
                return;
            _CurrentSlotIndex = value;
            PSYDebug.Log(PSYDebug.Source.Model, "CurrentSlotIndex set to {0}", value);
        }
    }

    public static int CurrentSlotID
    {
        get { return _CurrentSlotID; }
        set
        {
            if (_CurrentSlotID == value)
                return;
            _CurrentSlotID = value;
            PSYDebug.Log(PSYDebug.Source.Model, "CurrentSlotID set to {0}", value);
        }
    }

    public static ConsumableSlotType CurrentSlotType
    {
        get { return _CurrentSlotType; }
        set
        {
            if (_CurrentSlotType == value)
                return;
            _CurrentSlotType = value;
            PSYDebug.Log(PSYDebug.Source.Model, "CurrentSlotType set to {0}", value);
        }
    }
    
    public static List<ConsumableSlotType> ConsumableTypes
    {
        get { return StaticContainer.Get<IMainData>(StaticType.MainData).ConsumableTypes; }
    }

    /// <summary>
    /// Returns -1 if the current type is not in ConsumableTypes, and the group count and start
    /// lookups below need a valid index.
    /// </summary>
    public static int CurrentSlotTypeGroupIndex
    {
        get { return StaticContainer.Get<IMainData>(StaticType.MainData).ConsumableTypes.IndexOf(CurrentSlotType); }
    }

    public static int CurrentSlotGroupSlotsCount
    {
        get { return StaticContainer.Get<IMainData>(StaticType.MainData).ConsumableSlotsCount[CurrentSlotTypeGroupIndex]; }
    }

    public static List<int> ConsumablesSlotGroupStartIndex
    {
        get
        {
            if (consumablesSlotGroupStartIndex == null)
                FillConsumablesSlotGroupStartID();
            return consumablesSlotGroupStartIndex;
        }
    }

    /// <summary>
    /// Prefix sums of the slot counts per type. Counts [3,5,2] give starts [0,3,8]; the last count
    /// is not needed because nothing starts after it.
    /// </summary>
    static void FillConsumablesSlotGroupStartID()
    {
        consumablesSlotGroupStartIndex = new List<int>()
        {
            0
        };
        int sum = 0;
        for (int i = 0; i < StaticContainer.Get<IMainData>(StaticType.MainData).ConsumableTypes.Count - 1; i++)
        {
            sum += StaticContainer.Get<IMainData>(StaticType.MainData).ConsumableSlotsCount[i];
            ConsumablesSlotGroupStartIndex.Add(sum);
        }
    }

    /// <summary>
    /// Start offset of the current type's group. With starts [0,3,8] and the current type second in
    /// the list, this returns 3.
    /// </summary>
    public static int CurrentSlotGroupStartIndex
    {
        get {
            PSYDebug.Log(PSYDebug.Source.Temp, "CurrentSlotGroupStartIndex {0}", ConsumablesSlotGroupStartIndex.ToStringF());
            return ConsumablesSlotGroupStartIndex[StaticContainer.Get<IMainData>(StaticType.MainData).ConsumableTypes.IndexOf(CurrentSlotType)];
        }
    }

    /// <summary>
    /// Unlike the slot setters, this stores and logs every write, even a repeated value.
    /// </summary>
    public static int ShopConsumableID
    {
        get { return _ShopConsumableID; }
        set
        {
            _ShopConsumableID = value;
            PSYDebug.Log(PSYDebug.Source.Temp, "ShopConsumableID set to {0}", value);
        }
    }

    /// <summary>
    /// This property and the three that follow store nothing locally; they read and write the
    /// shared data, so SetData must have run.
    /// </summary>
    public static IUIUnit CurrentUnit
    {
        get { return Data.CurrentUnit; }
        set
        {
            Data.CurrentUnit = value;
        }
    }

    public static List<IUIParameter> CTCParameters
    {
        get { return Data.CTCParameters; }
        set
        {
            Data.CTCParameters = value;
        }
    }

    public static IUIConsumable CurrentTemplateConsumable
    {
        get { return Data.CurrentTemplateConsumable; }
        set
        {
            Data.CurrentTemplateConsumable = value; }
    }

    public static IUIConsumable CurrentUnitConsumable
    {
        get { return Data.CurrentUnitConsumable; }
        set
        {
            Data.CurrentUnitConsumable = value;
        }
    }

    /// <summary>
    /// Returns the first of the current unit's consumables whose SlotID equals CurrentSlotID, or
    /// null if there is none.
    /// </summary>
    public static IUIConsumable GetCurrentSlotConsumable
    {
        get
        {
            for (int i = 0; i < UnitConsumables.Length; i++)
                if (UnitConsumables[i].SlotID == CurrentSlotID)
                    return UnitConsumables[i];
            return null;
        }
    }

    public static IUIConsumable GetSlotConsumable(int slotID)
    {
        for (int i = 0; i < UnitConsumables.Length; i++)
            if (UnitConsumables[i].SlotID == slotID)
                return UnitConsumables[i];
        return null;
    }

    public static IUIConsumable GetUnitConsumable(int ID)
    {
        for (int i = 0; i < UnitConsumables.Length; i++)
            if (UnitConsumables[i].ID == ID)
                return UnitConsumables[i];
        return null;
    }

    public static bool UnitConsumablesContains(int ID)
    {
        for (int i = 0; i < UnitConsumables.Length; i++)
            if (UnitConsumables[i].ID == ID)
                return true;
        return false;
    }

    public static List<IUIConsumable> GetUnitConsumablesOfType(ConsumableSlotType type)
    {
        List<IUIConsumable> tempList = new List<IUIConsumable>();
        foreach (var consumable in UnitConsumables)
            if (consumable.SlotType == type)
                tempList.Add(consumable);

        return tempList;
    }

    public static List<IUIPlayer> Players
    {
        get { return Data.Players; }
        set { Data.Players = value; }
    }
    /// <summary>
    /// Returns null when there is no data, but the setter needs data to exist.
    /// </summary>
    public static Dictionary<PSYWindow, List<IIndicator>> IndicatorsDict
    {
        get { return Data != null ? Data.UnitIndicators : null; }
        set { Data.UnitIndicators = value; }
    }

    public static List<IUIConsumable> Consumables
    {
        get { return ExtensionMethods.Instance<IMainData>(StaticType.MainData).UIConsumables; }
    }
    /// <summary>
    /// Reads the data's current unit directly, so a unit must be selected before any of the lookup
    /// helpers above run.
    /// </summary>
    public static IUIConsumable[] UnitConsumables
    {
        get { return Data.CurrentUnit.Consumables; }
    }
    public static IUIModule[] UnitModules
    {
        get { return CurrentUnit.UIModules; }
    }
    public static ICrew CurrentUnitCrew
    {
        get { return CurrentUnit.CrewInfo; }
    }

    public static IUIUnit GetUnit(int ID)
    {
        return (IUIUnit)StaticContainer.MainData.GetUnitHangar(ID);
    }

    /// <summary>
    /// Prefixes a running number, for example "0) text", keeps the newest first and drops the
    /// oldest after ten.
    /// </summary>
    public void AddDebug(string debug)
    {
        debugStrings.Insert(0, string.Concat(debugCount, ") ", debug));
        if (debugStrings.Count > 10)
            debugStrings.RemoveAt(debugStrings.Count - 1);
        debugCount++;
    }

    int debugCount = 0;

    public static List<IUIUnit> Units
    {
        get
        {
            return StaticContainer.MainData.VehicleItems;
        }
    }

    /// <summary>
    /// Battle units are only assigned here; they are not linked as subscribers.
    /// </summary>
    static void FillBattleData()
    {
        CurrentUnit = (IUIUnit)StaticContainer.MainData.GetUnitBattle(StaticContainer.GameManager.CurrentUnitID);
    }

    /// <summary>
    /// Two-way link between the unit and this UI. UnitHangarSelected, SetData(null) and OnDestroy
    /// remove both directions.
    /// </summary>
    void FillHangarData()
    {
        CurrentUnit.AddSubscriber(this);
        AddSubscriber(CurrentUnit);
    }
}
