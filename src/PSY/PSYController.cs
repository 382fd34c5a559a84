/*
 * The logic half of every window and item of the PSY UI; its view (on the same object) is what the
 * player sees and touches. Controllers form a tree: a window at the top, the items it adds with
 * AddChild or holds in its prefab below it. A controller's parent is the one that added it, or else
 * the nearest controller above it in the hierarchy when it first asks; it keeps that parent even if
 * its object is moved later.
 *
 * Order of a controller's life: created (by the manager, AddChild or a scene), Setup with its
 * parameters, then on its first frame Init, OnStart and the view's start flags; a window then
 * reports WindowInited. Taps, presses, holds, opens and selections of its view reach it as OnViewX
 * and its parent as OnChildX; an OnChildX left unhandled goes on up to the grandparent. Animation
 * completions reach the controller, and go on up the same way while left unhandled. PSY events
 * reach windows, and other controllers once they EnableEvents (a window shown but not yet inited
 * that gets an event raised by an Init is inited first); timed updates reach those that EnableUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PSYController : MonoBehaviour
{
    public string Tag;
    public List<PSYViewEvent> ignoreEvents = new List<PSYViewEvent> { PSYViewEvent.MouseIn, PSYViewEvent.MouseOut, PSYViewEvent.MouseHover };

    private readonly List<PSYController> children = new List<PSYController>();
    private PSYController parentController;
    private bool parentResolved;
    private bool started;

    /// <summary>How many Inits are running (one Init may raise an event that starts another window).</summary>
    private static int initing;

    /// <summary>The window this controller is, when the manager made it for one.</summary>
    internal PSYWindow? window;

    internal bool IsWindow
    {
        get { return window.HasValue; }
    }

    /// <summary>Whether Init has run (so later setups come after it).</summary>
    protected bool setup
    {
        get { return started; }
    }

    public PSYView view
    {
        get { return GetComponent<PSYView>() ?? gameObject.AddComponent<PSYView>(); }
    }

    public RectTransform Rect
    {
        get { return transform as RectTransform; }
    }

    public CanvasGroup CanvasGroup
    {
        get { return GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>(); }
    }

    public PSYController parent
    {
        get
        {
            if (!parentResolved && !IsWindow)
            {
                parentResolved = true;
                for (Transform t = transform.parent; t != null && parentController == null; t = t.parent)
                {
                    PSYController above = t.GetComponent<PSYController>();
                    if (above != null && !(above is PSYManager))
                    {
                        Attach(above);
                    }
                }
            }
            return parentController;
        }
    }

    /// <summary>The controllers directly below this one.</summary>
    public List<PSYController> Children
    {
        get
        {
            BindChildren(transform);
            children.RemoveAll(c => c == null);
            return children;
        }
    }

    public int count
    {
        get { return Children.Count; }
    }

    /// <summary>Every controller below this one, at any depth, in a new list.</summary>
    public virtual List<PSYController> GetChildren()
    {
        List<PSYController> all = new List<PSYController>();
        foreach (PSYController child in Children)
        {
            all.Add(child);
            all.AddRange(child.GetChildren());
        }
        return all;
    }

    #region Children

    /// <summary>
    /// Adds an item of that kind under the given transform (this controller's own by default): the
    /// prefab Resources/UI/Items/&lt;item&gt; when there is one, else a blank item of its class.
    /// </summary>
    public RENRELOR.ARController AddChild(PSYItem item, Transform parent = null, string name = null)
    {
        PSYController child = PSYManager.Create(PSYManager.ItemClass(item), "UI/Items/" + item, parent ?? transform);
        child.view.item = item;
        return Adopt(child, name);
    }

    /// <summary>Adds a copy of the given controller's object under the given transform (this controller's own by default).</summary>
    public RENRELOR.ARController AddChild(PSYController prefab, Transform parent = null, string name = null)
    {
        PSYController child = Instantiate(prefab, parent ?? transform);
        child.gameObject.SetActive(true);
        return Adopt(child, name);
    }

    /// <summary>The first controller below this one whose view has that index; a blank one is added when there is none.</summary>
    public PSYController GetChild(int index)
    {
        return FindChild(index, null) ?? AddChild(PSYItem.None).Indexed(index);
    }

    /// <summary>The first controller below this one whose view has that item kind and index; a blank one is added when there is none.</summary>
    public PSYController GetChild(PSYItem item, int index = 0)
    {
        return FindChild(index, item) ?? AddChild(item).Indexed(index);
    }

    private PSYController FindChild(int index, PSYItem? item)
    {
        return GetChildren().Find(c => c.view.index == index && (item == null || c.view.item == item));
    }

    private PSYController Indexed(int index)
    {
        view.index = index;
        return this;
    }

    /// <summary>Every item is an ARController (the blank default as well as the game's own).</summary>
    private RENRELOR.ARController Adopt(PSYController child, string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            child.name = name;
        }
        child.Attach(this);
        return (RENRELOR.ARController)child;
    }

    private void Attach(PSYController newParent)
    {
        if (parentController != null)
        {
            parentController.children.Remove(this);
        }
        parentController = newParent;
        parentResolved = true;
        if (!newParent.children.Contains(this))
        {
            newParent.children.Add(this);
        }
    }

    /// <summary>Makes this controller the parent of the controllers below it that have none yet.</summary>
    private void BindChildren(Transform under)
    {
        for (int i = 0; i < under.childCount; i++)
        {
            Transform t = under.GetChild(i);
            PSYController found = t.GetComponent<PSYController>();
            if (found == null)
            {
                BindChildren(t);
            }
            else if (!found.parentResolved && !found.IsWindow)
            {
                found.Attach(this);
            }
        }
    }

    #endregion

    #region Lifecycle

    protected virtual void Awake()
    {
        _ = view;
    }

    /// <summary>Runs Init, then the start hooks and flags; a window then reports WindowInited.</summary>
    private void Start()
    {
        if (started)
        {
            return;
        }
        started = true;
        _ = parent;
        BindChildren(transform);
        initing++;
        try
        {
            Init();
        }
        finally
        {
            initing--;
        }
        AfterInit();
        OnStart();
        view.ApplyStartFlags();
        if (IsWindow)
        {
            PSYGUI.Event(PSYEvent.WindowInited, PSYParams.New(window.Value, this));
        }
    }

    protected virtual void OnDestroy()
    {
        EnableEvents(false);
        EnableUpdate(false, false);
        PSYManager.Forget(this);
    }

    internal virtual void AfterInit()
    {
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnStart()
    {
    }

    public virtual void Setup(PSYParams param)
    {
        OnSetup(param ?? PSYParams.Empty);
    }

    public virtual void Set(PSYParams param)
    {
        Setup(param);
    }

    protected virtual void OnSetup(PSYParams param)
    {
    }

    #endregion

    #region Events, updates, timing

    /// <summary>Starts (or stops) handing this controller every PSY event.</summary>
    public void EnableEvents(bool on = true)
    {
        PSYManager.Listen(this, on);
    }

    /// <summary>Starts (or stops) the timed UpdateEventHandler calls, for the controllers directly below this one too unless told otherwise.</summary>
    public void EnableUpdate(bool on = true, bool children = true)
    {
        PSYManager.Tick(this, on);
        if (children)
        {
            foreach (PSYController child in Children)
            {
                PSYManager.Tick(child, on);
            }
        }
    }

    /// <summary>Calls the action after the given seconds of the game clock, unless this controller is gone by then.</summary>
    public void DelayedFunction(float delay, Action action)
    {
        PSYManager.Schedule(delay, () =>
        {
            if (this != null)
            {
                action();
            }
        });
    }

    internal void Receive(PSYEvent e, PSYParams param)
    {
        if (IsWindow && !started && initing > 0)
        {
            Start();
        }
        PSYEventHandler(e, param);
    }

    public virtual void PSYEventHandler(PSYEvent e, PSYParams param)
    {
    }

    protected virtual void UpdateEventHandler(PSYUpdateType type)
    {
    }

    internal void Tick(PSYUpdateType type)
    {
        UpdateEventHandler(type);
    }

    protected virtual void OnWindowOpened(PSYWindow wnd)
    {
    }

    protected virtual void OnWindowClosed(PSYWindow wnd)
    {
    }

    protected virtual void OnResolutionChange(PSYResolutionParams param)
    {
    }

    internal void WindowOpened(PSYWindow wnd)
    {
        OnWindowOpened(wnd);
    }

    internal void WindowClosed(PSYWindow wnd)
    {
        OnWindowClosed(wnd);
    }

    internal void ResolutionChanged(PSYResolutionParams param)
    {
        OnResolutionChange(param);
    }

    #endregion

    #region Look

    public void SetAlpha(float alpha)
    {
        CanvasGroup.alpha = alpha;
    }

    public void SetPosition(Vector3 position, bool animated = true)
    {
        Rect.anchoredPosition3D = position;
    }

    #endregion

    #region View events

    /// <summary>Hands an event of this controller's view to its own handler and, when notify is set, to its parent's.</summary>
    internal virtual void ViewEvent(PSYViewEvent e, PSYViewEventArgs args, bool notify)
    {
        if (ignoreEvents.Contains(e))
        {
            return;
        }
        switch (e)
        {
            case PSYViewEvent.Open:
                OnViewOpen();
                break;
            case PSYViewEvent.Close:
                OnViewClose();
                break;
            case PSYViewEvent.Enable:
                OnViewActivate();
                break;
            case PSYViewEvent.Select:
                OnViewSelect(args);
                break;
            case PSYViewEvent.Deselect:
                OnViewDeselect();
                break;
            case PSYViewEvent.MouseDown:
                OnViewMouseDown(args);
                break;
            case PSYViewEvent.MouseUp:
                OnViewMouseUp();
                break;
            case PSYViewEvent.Click:
                OnViewClick(args);
                break;
            case PSYViewEvent.MouseIn:
                OnViewMouseIn();
                break;
            case PSYViewEvent.MouseOut:
                OnViewMouseOut();
                break;
            case PSYViewEvent.Kill:
                OnViewDestroy();
                break;
        }
        if (notify && parent != null)
        {
            parent.ChildViewEvent(e, args);
        }
    }

    /// <summary>Hands an event of a child's view (or of a view of this controller's own that has no controller) to the OnChildX handler.</summary>
    internal void ChildViewEvent(PSYViewEvent e, PSYViewEventArgs args)
    {
        switch (e)
        {
            case PSYViewEvent.Open:
                OnChildOpen(args);
                break;
            case PSYViewEvent.Select:
                OnChildSelect(args, true);
                break;
            case PSYViewEvent.Deselect:
                OnChildSelect(args, false);
                break;
            case PSYViewEvent.MouseDown:
                OnChildMouseDown(args);
                break;
            case PSYViewEvent.MouseUp:
                OnChildMouseUp(args);
                break;
            case PSYViewEvent.Hold:
                OnChildMouseHold(args);
                break;
            case PSYViewEvent.Click:
                OnChildClick(args);
                break;
        }
    }

    /// <summary>An animation of this controller's view has completed.</summary>
    internal void AnimationCompleted(PSYAnimationEvent e)
    {
        OnViewAnimationCompleted(this, e);
        if (IsWindow)
        {
            PSYManager.WindowAnimated(this, e);
        }
    }

    protected virtual void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
    {
        parent?.OnViewAnimationCompleted(cont, e);
    }

    protected virtual void OnChildClick(PSYViewEventArgs e)
    {
        parent?.OnChildClick(e);
    }

    protected virtual void OnChildMouseDown(PSYViewEventArgs e)
    {
        parent?.OnChildMouseDown(e);
    }

    protected virtual void OnChildMouseUp(PSYViewEventArgs e)
    {
        parent?.OnChildMouseUp(e);
    }

    protected virtual void OnChildMouseHold(PSYViewEventArgs e)
    {
        parent?.OnChildMouseHold(e);
    }

    protected virtual void OnChildOpen(PSYViewEventArgs e)
    {
        parent?.OnChildOpen(e);
    }

    protected virtual void OnChildSelect(PSYViewEventArgs e, bool selected)
    {
        parent?.OnChildSelect(e, selected);
    }

    protected virtual void OnViewClick(PSYViewEventArgs e)
    {
    }

    protected virtual void OnViewMouseDown(PSYViewEventArgs e)
    {
    }

    protected virtual void OnViewMouseUp()
    {
    }

    protected virtual void OnViewMouseIn()
    {
    }

    protected virtual void OnViewMouseOut()
    {
    }

    protected virtual void OnViewOpen()
    {
    }

    protected virtual void OnViewClose()
    {
    }

    protected virtual void OnViewActivate()
    {
    }

    protected virtual void OnViewSelect(PSYViewEventArgs e)
    {
    }

    protected virtual void OnViewDeselect()
    {
    }

    protected virtual void OnViewDestroy()
    {
    }

    #endregion
}
