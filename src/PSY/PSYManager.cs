/*
 * The root of the PSY UI: it keeps the window stack (PSYWindow -> its controller), shows, hides and
 * finds windows, hands every PSY event around, and runs the UI's clock.
 *
 * Show(window, params) makes the window from the prefab Resources/UI/Windows/<window> or, without
 * one, as a blank object of its class under the "UIRoot" object (or the manager), puts it on the
 * stack, runs its Setup with the params, opens its view, and reports WindowOpened (window,
 * controller) to the windows and as an event. The class of window X is WndX, else WndBattleX, else
 * X (StatPlayer is WndStat); of item X, ItemX, else SettingsX, else X (StatPanel is PanelStat,
 * PlayerResult ItemBattlePlayer, BattleCommonIndicatorForMiniMap ItemBattleMapIndicatorCommonTarget);
 * a plain ARController when there is none. Hide takes the window off the stack at once, closes its
 * view, reports WindowClosed the same way, and destroys it when its Close animation completes.
 *
 * An event goes to the manager's PSYEventHandler, then to the subscribers (AddSubscriber), then to
 * the windows and other controllers that EnableEvents, then to the manager's PSYEventPostHandler.
 *
 * The clock (Time.time): delayed events, DelayedFunction, animation completions and holds run in
 * the manager's Update once due, in the order they fall due (what falls due while they run waits
 * for the next frame); each PSYUpdateType ticks OnUpdateEvent and the controllers that
 * EnableUpdate every period its name gives (Micro50 = 0.05 s ... Sec10 = 10 s).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PSYManager : PSYController
{
    private class Pending
    {
        public float due;
        public Action action;
    }

    /// <summary>PSYItem and PSYWindow names whose class does not follow the naming rule.</summary>
    private static readonly Dictionary<string, string> Renamed = new Dictionary<string, string>
    {
        { "StatPlayer", "WndStat" },
        { "StatPanel", "PanelStat" },
        { "PlayerResult", "ItemBattlePlayer" },
        { "BattleCommonIndicatorForMiniMap", "ItemBattleMapIndicatorCommonTarget" },
    };

    private static PSYManager instance;
    private static Dictionary<string, Type> classes;
    private static readonly List<IPSYEventHandler> subscribers = new List<IPSYEventHandler>();
    private static readonly List<PSYController> listeners = new List<PSYController>();
    private static readonly List<PSYController> ticking = new List<PSYController>();
    private static readonly List<Pending> pending = new List<Pending>();
    private static readonly Dictionary<PSYUpdateType, float> nextTick = new Dictionary<PSYUpdateType, float>();

    public static UnityEvent<PSYUpdateType> OnUpdateEvent = new UnityEvent<PSYUpdateType>();

    /// <summary>The windows shown, by name.</summary>
    public Dictionary<PSYWindow, PSYController> windowStack = new Dictionary<PSYWindow, PSYController>();

    /// <summary>Windows that HideAllBut leaves and HidePersistent hides.</summary>
    [SerializeField]
    protected List<PSYWindow> persistent = new List<PSYWindow>();

    private Text label;
    private int screenWidth = -1;
    private int screenHeight = -1;

    internal static PSYManager Instance
    {
        get { return instance; }
    }

    /// <summary>The line of debug values (PSYGUI.Debug) on top of the UI.</summary>
    protected Text debugLabel
    {
        get
        {
            if (label == null)
            {
                GameObject go = new GameObject("DebugLabel");
                go.transform.SetParent(transform, false);
                label = go.AddComponent<Text>();
            }
            return label;
        }
    }

    /// <summary>A manager that follows none (or a destroyed one) starts the UI clock afresh.</summary>
    protected override void Awake()
    {
        base.Awake();
        if (instance == null)
        {
            pending.Clear();
            nextTick.Clear();
        }
        instance = this;
    }

    #region Subscribers and events

    public static void AddSubscriber(IPSYEventHandler handler)
    {
        if (!subscribers.Contains(handler))
        {
            subscribers.Add(handler);
        }
    }

    public static void RemoveSubscriber(IPSYEventHandler handler)
    {
        subscribers.Remove(handler);
    }

    internal static void Dispatch(PSYEvent e, PSYParams param)
    {
        PSYManager manager = instance;
        if (e == PSYEvent.EnableCursor)
        {
            Cursor.visible = param.Get<bool>(0); // the pointer, shown while a window or the cursor key asks for it
        }
        if (manager != null)
        {
            manager.PSYEventHandler(e, param);
        }
        subscribers.RemoveAll(h => h is UnityEngine.Object o && o == null);
        foreach (IPSYEventHandler handler in subscribers.ToArray())
        {
            handler.PSYEventHandler(e, param);
        }
        listeners.RemoveAll(c => c == null);
        foreach (PSYController listener in listeners.ToArray())
        {
            if (listener != null)
            {
                listener.Receive(e, param);
            }
        }
        if (manager != null)
        {
            manager.PSYEventPostHandler(e, param);
        }
    }

    protected virtual void PSYEventPostHandler(PSYEvent e, PSYParams param)
    {
    }

    internal static void Listen(PSYController controller, bool on)
    {
        listeners.Remove(controller);
        if (on)
        {
            listeners.Add(controller);
        }
    }

    internal static void Tick(PSYController controller, bool on)
    {
        ticking.Remove(controller);
        if (on)
        {
            ticking.Add(controller);
        }
    }

    internal static void Schedule(float delay, Action action)
    {
        pending.Add(new Pending { due = Time.time + Mathf.Max(0f, delay), action = action });
    }

    internal static void ShowDebug(string text)
    {
        if (instance != null)
        {
            instance.debugLabel.text = text;
        }
    }

    #endregion

    #region Windows

    public bool WindowExists(PSYWindow wnd)
    {
        return windowStack.ContainsKey(wnd);
    }

    public void Show(params PSYWindow[] windows)
    {
        foreach (PSYWindow wnd in windows)
        {
            Show(wnd, PSYParams.Empty);
        }
    }

    public void Show(PSYWindow wnd, PSYParams param)
    {
        if (windowStack.ContainsKey(wnd))
        {
            return;
        }
        GameObject root = GameObject.Find("UIRoot");
        PSYController window = Create(WindowClass(wnd), "UI/Windows/" + wnd, root != null ? root.transform : transform);
        window.name = wnd.ToString();
        window.window = wnd;
        windowStack[wnd] = window;
        window.EnableEvents(true);
        window.Setup(param ?? PSYParams.Empty);
        window.view.Open();
        OnWindowOpened(wnd);
    }

    public void Hide(PSYWindow wnd)
    {
        PSYController window;
        if (!windowStack.TryGetValue(wnd, out window))
        {
            return;
        }
        windowStack.Remove(wnd);
        window.view.Close();
        foreach (PSYController other in windowStack.Values.ToList())
        {
            other.WindowClosed(wnd);
        }
        PSYGUI.Event(PSYEvent.WindowClosed, PSYParams.New(wnd, window));
    }

    protected void HideAllBut(params PSYWindow[] keep)
    {
        foreach (PSYWindow wnd in windowStack.Keys.ToList())
        {
            if (!keep.Contains(wnd) && !persistent.Contains(wnd))
            {
                Hide(wnd);
            }
        }
    }

    protected void HideAllButShow(params PSYWindow[] windows)
    {
        HideAllBut(windows);
        Show(windows);
    }

    protected void HidePersistent()
    {
        foreach (PSYWindow wnd in persistent)
        {
            Hide(wnd);
        }
    }

    /// <summary>Enables the window's view when it is shown, else shows it.</summary>
    protected virtual void EnableOrShow(PSYWindow wnd)
    {
        PSYController window;
        if (windowStack.TryGetValue(wnd, out window))
        {
            window.view.Enable();
        }
        else
        {
            Show(wnd, PSYParams.Empty);
        }
    }

    protected override void OnWindowOpened(PSYWindow wnd)
    {
        foreach (PSYController other in windowStack.Values.ToList())
        {
            other.WindowOpened(wnd);
        }
        PSYController window;
        windowStack.TryGetValue(wnd, out window);
        PSYGUI.Event(PSYEvent.WindowOpened, PSYParams.New(wnd, window));
    }

    /// <summary>An animation of a window's own view has completed.</summary>
    protected virtual void OnWindowAnimated(PSYWindow window, PSYAnimationEvent e)
    {
    }

    internal static void WindowAnimated(PSYController window, PSYAnimationEvent e)
    {
        PSYManager manager = instance;
        if (manager == null)
        {
            return;
        }
        manager.OnWindowAnimated(window.window.Value, e);
        PSYController shown;
        if (e == PSYAnimationEvent.Close && !window.view.isOpened
            && !(manager.windowStack.TryGetValue(window.window.Value, out shown) && shown == window))
        {
            Destroy(window.gameObject);
        }
    }

    /// <summary>Takes a window that is being destroyed off the stack.</summary>
    internal static void Forget(PSYController controller)
    {
        PSYController shown;
        if (instance != null && controller.IsWindow && instance.windowStack.TryGetValue(controller.window.Value, out shown) && shown == controller)
        {
            instance.windowStack.Remove(controller.window.Value);
        }
    }

    #endregion

    #region Making windows and items

    internal static Type WindowClass(PSYWindow wnd)
    {
        return ClassFor(wnd.ToString(), "Wnd", "WndBattle", string.Empty);
    }

    internal static Type ItemClass(PSYItem item)
    {
        return ClassFor(item.ToString(), "Item", "Settings", string.Empty);
    }

    /// <summary>The controller class named prefix + name for the first prefix that has one (case aside), or ARController.</summary>
    private static Type ClassFor(string name, params string[] prefixes)
    {
        if (classes == null)
        {
            classes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (Type type in typeof(PSYController).Assembly.GetTypes())
            {
                if (typeof(PSYController).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    classes[type.Name] = type;
                }
            }
        }
        string renamed;
        if (Renamed.TryGetValue(name, out renamed))
        {
            prefixes = new[] { string.Empty };
            name = renamed;
        }
        Type found;
        foreach (string prefix in prefixes)
        {
            if (classes.TryGetValue(prefix + name, out found))
            {
                return found;
            }
        }
        return typeof(RENRELOR.ARController);
    }

    /// <summary>The prefab at that Resources path made under parent, or else a blank object of the class.</summary>
    internal static PSYController Create(Type type, string path, Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        PSYController made = prefab != null ? Instantiate(prefab, parent).GetComponent<PSYController>() : null;
        if (made == null)
        {
            made = EngineLoop.Placeholder(type, path.Substring(path.LastIndexOf('/') + 1)).GetComponent<PSYController>();
            made.transform.SetParent(parent, false);
            made.gameObject.AddComponent<CanvasGroup>(); // a PSY prefab's view fades through its CanvasGroup
            PSYViewTable table = Resources.Load<PSYViewTable>("UI/Views/" + path.Substring(3));
            if (table != null)
            {
                table.Apply(made.transform);
            }
        }
        return made;
    }

    #endregion

    #region Clock and screen

    protected virtual void Update()
    {
        float now = Time.time;
        List<Pending> due = pending.Where(p => p.due <= now).OrderBy(p => p.due).ToList();
        pending.RemoveAll(p => due.Contains(p));
        foreach (Pending p in due)
        {
            try
            {
                p.action();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        foreach (PSYUpdateType type in Enum.GetValues(typeof(PSYUpdateType)))
        {
            float next;
            if (!nextTick.TryGetValue(type, out next))
            {
                next = now;
            }
            for (; next <= now; next += Period(type))
            {
                OnUpdateEvent.Invoke(type);
                foreach (PSYController controller in ticking.ToArray())
                {
                    if (controller != null)
                    {
                        // Each window ticks on its own, as its own Update would: one's exception stops no other.
                        try
                        {
                            controller.Tick(type);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                        }
                    }
                }
            }
            nextTick[type] = next;
        }

        if (Screen.width != screenWidth || Screen.height != screenHeight)
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            PSYGUI.ResolutionParameters = new PSYResolutionParams(screenWidth, screenHeight, PSYCommon.DeveloperResolution);
            OnResolutionChange(PSYGUI.ResolutionParameters);
        }
    }

    /// <summary>Micro50 is 0.05 s, Sec5 is 5 s: the number in the name, in ms or s.</summary>
    private static float Period(PSYUpdateType type)
    {
        string name = type.ToString();
        bool micro = name.StartsWith("Micro");
        float amount = float.Parse(name.Substring(micro ? 5 : 3));
        return micro ? amount / 1000f : amount;
    }

    protected override void OnResolutionChange(PSYResolutionParams param)
    {
        foreach (PSYController window in windowStack.Values.ToList())
        {
            window.ResolutionChanged(param);
        }
    }

    #endregion
}
