/*
 * What a controller shows and what it is touched through. The view sits on the controller's own
 * object, holds its state (opened, enabled, selected), its index and item kind as its parent sees
 * them, its named widgets and its animations, and takes the pointer events: a tap, press, release
 * or hold on it (or on anything under it that is not another view) reaches its own controller's
 * OnViewX and, through the controller, its parent's OnChildX with this view's item and index; a
 * view without a controller of its own reaches the OnChildX of the nearest controller above it.
 *
 * Every state change (open, close, enable, disable, select, deselect, kill) plays the animation
 * set for it; a touch plays one only when the view has a set for it. An animation completes on the
 * game clock once its set's delays and time have passed (at the manager's next Update for a set
 * without time), and is then reported to the controller's OnViewAnimationCompleted and, for a
 * window, to the manager. A view that is closed is switched off when its Close animation
 * completes; a killed one is destroyed. A widget asked for by a name the view does not have is
 * made, blank, under the view. A hold repeats every 0.1 s once the press has lasted 0.5 s.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PSYView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>The step a held child reports with each repeat.</summary>
    public class Hold
    {
        public float increment = 1f;
    }

    private const float HoldDelay = 0.5f;
    private const float HoldInterval = 0.1f;

    private static readonly List<PSYView> windowViews = new List<PSYView>();

    public int index;
    public PSYItem item;
    public bool isOpened = true;
    public bool isEnabled = true;
    public bool isSelected;
    public bool isSelectable;
    public bool isRadioGroup;
    public bool puppet;
    public bool isEnabledSet = true;
    public bool isEnabledOnStart = true;
    public bool enableOnStart;
    public bool disableOnStart;
    public bool isSelectedOnStart;
    public bool clickOnStart;
    public PSYSuperposition superposition;
    public Hold hold = new Hold();
    /// <summary>Animations whose end shows or hides the view (the fade its prefab gave them).</summary>
    public List<PSYAnimationEvent> shownBy = new List<PSYAnimationEvent>();
    public List<PSYAnimationEvent> hiddenBy = new List<PSYAnimationEvent>();

    private readonly Dictionary<PSYAnimationEvent, PSYAnimation> sets = new Dictionary<PSYAnimationEvent, PSYAnimation>();
    private readonly Dictionary<PSYAnimationEvent, int> playing = new Dictionary<PSYAnimationEvent, int>();
    private int playCount;
    private int holdCount;

    /// <summary>True while a window is playing its Open or Close animation.</summary>
    internal static bool BlockingAnimationExists
    {
        get
        {
            windowViews.RemoveAll(v => v == null);
            return windowViews.Exists(v => v.GetSet(PSYAnimationEvent.Open).isPlaying || v.GetSet(PSYAnimationEvent.Close).isPlaying);
        }
    }

    public PSYController controller
    {
        get { return GetComponent<PSYController>(); }
    }

    /// <summary>The view's own controller, or for a view without one the nearest controller above it.</summary>
    internal PSYController Owner
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                PSYController found = t.GetComponent<PSYController>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public RectTransform Rect
    {
        get { return transform as RectTransform; }
    }

    /// <summary>The path of this view's object from the top of its hierarchy, for the log.</summary>
    public string fullName
    {
        get
        {
            string path = name;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }
    }

    #region State

    public void Open(bool notify = true)
    {
        gameObject.SetActive(true);
        isOpened = true;
        Report(PSYViewEvent.Open, notify);
        PlayAnimation(PSYAnimationEvent.Open);
    }

    public void Close(bool notify = true)
    {
        isOpened = false;
        Report(PSYViewEvent.Close, notify);
        PlayAnimation(PSYAnimationEvent.Close);
    }

    public void Enable(bool notify = true)
    {
        isEnabled = true;
        if (!isEnabledSet)
        {
            // A view whose enabling is its animation set (not a greyed state) shows as it is enabled.
            gameObject.SetActive(true);
        }
        Report(PSYViewEvent.Enable, notify);
        PlayAnimation(PSYAnimationEvent.Enable);
    }

    public void Disable(bool notify = true)
    {
        isEnabled = false;
        Report(PSYViewEvent.Disable, notify);
        PlayAnimation(PSYAnimationEvent.Disable);
    }

    public void Select(bool notify = true)
    {
        isSelected = true;
        PSYController parent = controller != null ? controller.parent : null;
        if (parent != null && parent.view.isRadioGroup)
        {
            foreach (PSYController sibling in parent.Children)
            {
                if (sibling.view != this && sibling.view.isSelected)
                {
                    sibling.view.Deselect(notify);
                }
            }
        }
        Report(PSYViewEvent.Select, notify);
        PlayAnimation(PSYAnimationEvent.Select);
    }

    public void Deselect(bool notify = true)
    {
        isSelected = false;
        Report(PSYViewEvent.Deselect, notify);
        PlayAnimation(PSYAnimationEvent.Deselect);
    }

    /// <summary>A tap made by code: reports a click, and selects (or, outside a radio group, toggles) a selectable view.</summary>
    public void Click()
    {
        Click(null);
    }

    /// <summary>Plays the Kill animation, then destroys the view's object.</summary>
    public void Kill()
    {
        Report(PSYViewEvent.Kill, true);
        PlayAnimation(PSYAnimationEvent.Kill);
    }

    /// <summary>Shows every widget's text again in the current language.</summary>
    public void Localize()
    {
        foreach (PSYWidget widget in Widgets())
        {
            widget.Localize();
        }
    }

    #endregion

    #region Widgets

    public PSYWidget GetWidget(string widgetName)
    {
        PSYWidget widget = Widgets().Find(w => w.name == widgetName);
        if (widget == null)
        {
            GameObject blank = new GameObject(widgetName);
            blank.transform.SetParent(transform, false);
            widget = blank.AddComponent<PSYWidget>();
        }
        return widget;
    }

    public void SetWidget(string widgetName, object value, bool flag = true)
    {
        GetWidget(widgetName).Set(value, flag);
    }

    /// <summary>Switches the widget's object on or off.</summary>
    public void EnableWidget(string widgetName, bool on = true)
    {
        GetWidget(widgetName).gameObject.SetActive(on);
    }

    /// <summary>Makes the widget seen (alpha 1) and on.</summary>
    public void ShowWidget(string widgetName, bool animated = true)
    {
        PSYWidget widget = GetWidget(widgetName);
        widget.gameObject.SetActive(true);
        widget.SetAlpha(1f);
    }

    /// <summary>Makes the widget unseen (alpha 0), leaving it on.</summary>
    public void HideWidget(string widgetName, bool animated = true)
    {
        GetWidget(widgetName).SetAlpha(0f);
    }

    /// <summary>The widgets of this view: those under it that are not under another view.</summary>
    private List<PSYWidget> Widgets()
    {
        List<PSYWidget> found = new List<PSYWidget>();
        Collect(transform, found);
        return found;
    }

    private static void Collect(Transform parent, List<PSYWidget> found)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.GetComponent<PSYView>() != null || child.GetComponent<PSYController>() != null)
            {
                continue;
            }
            PSYWidget widget = child.GetComponent<PSYWidget>();
            if (widget != null)
            {
                found.Add(widget);
            }
            Collect(child, found);
        }
    }

    #endregion

    #region Animations

    /// <summary>The animation the view plays for the event; one with a single step and no time when the view has none yet.</summary>
    public PSYAnimation GetSet(PSYAnimationEvent e)
    {
        PSYAnimation set;
        if (!sets.TryGetValue(e, out set))
        {
            set = new PSYAnimation(e);
            sets[e] = set;
        }
        return set;
    }

    public void SetAnimationTime(PSYAnimationEvent e, float time)
    {
        GetSet(e).time = time;
    }

    public void SetAnimationDelay(PSYAnimationEvent e, float delay)
    {
        GetSet(e).delay = delay;
    }

    public void SetAnimationGlobalDelay(PSYAnimationEvent e, float delay)
    {
        GetSet(e).globalDelay = delay;
    }

    public void SetAnimationIBDDelay(PSYAnimationEvent e, float delay)
    {
        GetSet(e).ibdDelay = delay;
    }

    /// <summary>Sets the target of the index-th step of the event's animation.</summary>
    public void SetAnimationValue(PSYAnimationEvent e, int stepIndex, Vector4 value)
    {
        GetSet(e).SetValue(stepIndex, value);
    }

    public void SetAnimationValue(PSYAnimationEvent e, float stepIndex, Vector4 value)
    {
        GetSet(e).SetValue((int)stepIndex, value);
    }

    /// <summary>Sets the target of every step of that type in the event's animation.</summary>
    public void SetAnimationValue(PSYAnimationEvent e, PSYAnimation.Type type, Vector4 value)
    {
        GetSet(e).SetValue(type, value);
    }

    /// <summary>Starts the event's animation; replaying one that is running restarts it.</summary>
    public void PlayAnimation(PSYAnimationEvent e)
    {
        PSYAnimation set = GetSet(e);
        if (controller != null && controller.IsWindow && !windowViews.Contains(this))
        {
            windowViews.Add(this);
        }
        set.isPlaying = true;
        int play = ++playCount;
        playing[e] = play;
        PSYManager.Schedule(set.Duration, () => Complete(e, play));
    }

    /// <summary>Plays a touch animation only when the view has one for it (its prefab's, or one the code set up).</summary>
    private void PlayIfSet(PSYAnimationEvent e)
    {
        if (sets.ContainsKey(e))
        {
            PlayAnimation(e);
        }
    }

    /// <summary>Stops every running animation of this view without reporting them.</summary>
    public void StopCyclicAnimations()
    {
        foreach (PSYAnimationEvent e in new List<PSYAnimationEvent>(playing.Keys))
        {
            Stop(e);
        }
    }

    private void Complete(PSYAnimationEvent e, int play)
    {
        int current;
        if (this == null || !playing.TryGetValue(e, out current) || current != play)
        {
            return;
        }
        Stop(e);
        switch (e)
        {
            case PSYAnimationEvent.Close:
                if (!isOpened)
                {
                    gameObject.SetActive(false);
                }
                break;
            case PSYAnimationEvent.Disable:
                if (!isEnabled && !isEnabledSet)
                {
                    gameObject.SetActive(false);
                }
                break;
            case PSYAnimationEvent.Kill:
                Destroy(gameObject);
                break;
        }
        if (shownBy.Contains(e) || hiddenBy.Contains(e))
        {
            gameObject.SetActive(shownBy.Contains(e));
        }
        PSYController owner = controller;
        if (owner != null)
        {
            owner.AnimationCompleted(e);
        }
    }

    private void Stop(PSYAnimationEvent e)
    {
        playing.Remove(e);
        GetSet(e).isPlaying = false;
    }

    #endregion

    #region Pointer

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!Touchable)
        {
            return;
        }
        PlayIfSet(PSYAnimationEvent.MouseDown);
        Report(PSYViewEvent.MouseDown, true, eventData);
        int held = ++holdCount;
        PSYManager.Schedule(HoldDelay, () => Repeat(held, eventData));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        holdCount++;
        if (!Touchable)
        {
            return;
        }
        PlayIfSet(PSYAnimationEvent.MouseUp);
        Report(PSYViewEvent.MouseUp, true, eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Touchable)
        {
            Click(eventData);
        }
    }

    private bool Touchable
    {
        get { return isOpened && isEnabled; }
    }

    private void Click(PointerEventData eventData)
    {
        PlayIfSet(PSYAnimationEvent.Click);
        Report(PSYViewEvent.Click, true, eventData);
        if (!isSelectable)
        {
            return;
        }
        PSYController parent = controller != null ? controller.parent : null;
        if (!isSelected)
        {
            Select();
        }
        else if (parent == null || !parent.view.isRadioGroup)
        {
            Deselect();
        }
    }

    private void Repeat(int held, PointerEventData eventData)
    {
        if (this == null || held != holdCount || !Touchable)
        {
            return;
        }
        PlayIfSet(PSYAnimationEvent.Hold);
        Report(PSYViewEvent.Hold, true, eventData);
        PSYManager.Schedule(HoldInterval, () => Repeat(held, eventData));
    }

    #endregion

    /// <summary>To the view's controller (and its parent), or for a view without one as a child's event to the controller above.</summary>
    private void Report(PSYViewEvent e, bool notify, PointerEventData eventData = null)
    {
        PSYViewEventArgs args = new PSYViewEventArgs(this, eventData == null ? PSYParams.Empty : PSYParams.New(eventData));
        if (controller != null)
        {
            controller.ViewEvent(e, args, notify);
        }
        else if (notify && args.controller != null)
        {
            args.controller.ChildViewEvent(e, args);
        }
    }

    /// <summary>Applies the start flags once the controller has run its Init.</summary>
    internal void ApplyStartFlags()
    {
        if (!isEnabledOnStart || disableOnStart)
        {
            Disable(false);
        }
        if (enableOnStart)
        {
            Enable(false);
        }
        if (isSelectedOnStart)
        {
            Select(false);
        }
        if (clickOnStart)
        {
            Click();
        }
    }
}
