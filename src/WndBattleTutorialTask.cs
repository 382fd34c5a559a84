/*
 * Runs the battle tutorial overlay for each task: it shows a label or task text, optional dimming,
 * an optional extra prefab panel, and a shine around highlighted game controls. ActivateTask runs
 * on every TutorialTask event and on setup; a task that points at an element starts ShineDelay,
 * which after one second moves those controls under this window and records their parent, sibling
 * index and position. Clear puts them back and runs on each new highlight, on a layout request for
 * the Tutorial window and on TutorialComplete. Animation completions chain the window's Actuate
 * into Cease into the task panel, and move the skip button between background and task text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;





public class WndBattleTutorialTask : ARController 
{
		
    [SerializeField]
    private ARController completeNotify;
    [SerializeField]
    private ARController skipPanel;
    [SerializeField]
    private ARController taskPanel;
    [SerializeField]
    private Image dark;
    [SerializeField]
    private GameObject complete;
    [SerializeField]
    private Transform panelPlacement;
    [SerializeField]
    private RectTransform skipButtonParent;

    [SerializeField]
    private RectTransform shine;

    /// <summary>
    /// Extra panel instance, destroyed when the next task activates.
    /// </summary>
    private GameObject currentPanel;
    
    [Header("Звук")]
    [SerializeField]
    private int stepCompleteSound = -1;

    /// <summary>
    /// -1 means no task yet, so an End state before the first task is not treated as completion.
    /// </summary>
    private int currentTask = -1;
    /// <summary>
    /// Parallel lists: entry n of parents, siblings and positions belongs to the control at
    /// cont[n].
    /// </summary>
    private List<ARController> cont = new List<ARController>();
    private List<Transform> parents = new List<Transform>();
    private List<int> siblings = new List<int>();
    private List<Vector3> positions = new List<Vector3>();

    private Transform windowElementParent;
    /// <summary>
    /// Cleared by each new ActivateTask, so a ShineDelay still waiting from an older task does
    /// nothing.
    /// </summary>
    private bool waitForShine;

    //---------------------------------------------------------------------------

    #region overrides
    
    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.TutorialTask:
                ActivateTask(param);
                break;

            case PSYEvent.LayoutRequest:
                if (param.Get<PSYWindow>(0, null, true) == PSYWindow.Tutorial)
                {
                    Clear();
                }
            
                break;

            case PSYEvent.TutorialComplete:
                Clear();
                break;
        }
    }

    protected override void Init()
    {
        view.SetWidget("Background", ARGUETools.LoadResourceSprite(string.Empty, "Coach_" + ExtensionMethods.Instance<IBattleController>(StaticType.BattleController).CurrentUnit.UnitBattle.Bloc), false);
    }
    
    protected override void OnSetup(PSYParams param)
    {
        ActivateTask(param);
    }

    #endregion

    public void ActivateTask(PSYParams param)
    {
        if (currentPanel != null)
        {
            Destroy(currentPanel);
        }

        // Completion plays the notify and step sound, but leaves currentTask, the highlighted
        // controls and the extra panel removal to later calls.
        if (param.Get<TaskState>(0, null, true) == TaskState.End && currentTask != -1)
        {
            view.StopCyclicAnimations();
            completeNotify.view.PlayAnimation(PSYAnimationEvent.Enable);
            taskPanel.view.PlayAnimation(PSYAnimationEvent.Disable);
            PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(stepCompleteSound));
            return;
        }
        
        waitForShine = false;

        currentTask = param.Get<int>(0, null, true);
        // The float parameter delays the window's Cease animation.
        view.SetAnimationDelay(PSYAnimationEvent.Cease, param.Get<float>(0, null, true));

        if (currentTask == -1)
        {
            view.Disable(false);
            return;
        }
        
        shine.gameObject.SetActive(false);
        view.SetWidget("Label", param.Get<string>(0, null, true), false);
        taskPanel.view.SetWidget("TaskText", param.Get<string>(1, null, true), false);

        // A label takes priority: the skip button moves onto the background and the task panel
        // hides, and the Actuate then Cease completions later reveal the task text, if any.
        if (!string.IsNullOrEmpty(view.GetWidget("Label").text))
        {
            skipButtonParent.SetParent(view.GetWidget("Background").Rect);
            skipPanel.view.PlayAnimation(PSYAnimationEvent.Custom1);
            taskPanel.view.PlayAnimation(PSYAnimationEvent.Disable);
            view.PlayAnimation(PSYAnimationEvent.Actuate);
        }
        else if (!string.IsNullOrEmpty(taskPanel.view.GetWidget("TaskText").text))
        {
            taskPanel.view.PlayAnimation(PSYAnimationEvent.Enable);
        }
        else
        {
            taskPanel.view.PlayAnimation(PSYAnimationEvent.Disable);
        }

        dark.gameObject.SetActive(param.Get<bool>(0,null,true));

        // -1 means no control to highlight; in that case the extra panel is shown at once and any
        // earlier highlight is restored.
        int elementID = param.Get<int>(1, null, true);

        if (elementID != -1)
        {
            StartCoroutine(ShineDelay(elementID, param.Get<string>(2, null, true)));
        }
        else
        {
            ShowAdditionalPanel(param.Get<string>(2, null, true));
            Clear();
        }
    }
    
    private void ShowAdditionalPanel(string panel)
    {
        if (!string.IsNullOrEmpty(panel))
        {
            GameObject prefab = Resources.Load<GameObject>(panel);

            if (prefab == null)
            {
                Debug.LogError("tutorial panel == NULL, " + panel);
                return;
            }
            currentPanel = Instantiate(prefab);
            currentPanel.transform.SetParent(panelPlacement, false);
            currentPanel.transform.SetAsLastSibling();
        }
    }
    
    /// <summary>
    /// Waits one second of scaled time before highlighting, unless a newer task cancelled it
    /// through waitForShine.
    /// </summary>
    private IEnumerator ShineDelay(int elementID, string panel = null)
    {
        waitForShine = true;
        yield return new WaitForSeconds(1);

        if (waitForShine)
        {
            // Restores the previous highlight before recording new controls.
            Clear();
            cont = ARGUETools.GetTutorialController(elementID);

            ARController cntrl = null;
            bool f = cont.Count > 0;
            for (int n = 0; n < cont.Count; n++)
            {
                cntrl = cont[n];
                parents.Add(cntrl.Rect.parent);
                siblings.Add(cntrl.Rect.GetSiblingIndex());
                positions.Add(cntrl.GetComponent<RectTransform>().anchoredPosition);

                // Reparenting keeps world position by default, so the control stays in place on
                // screen while becoming a child of this window.
                cntrl.Rect.SetParent(transform);

                Vector2 pos = cntrl.Rect.anchoredPosition;
                // Converts a pivot-based position to the rect centre; for example, pivot (0, 1)
                // and size (200, 80) add (100, -40).
                pos += new Vector2((0.5f - cntrl.Rect.pivot.x) * cntrl.Rect.sizeDelta.x, (0.5f - cntrl.Rect.pivot.y) * cntrl.Rect.sizeDelta.y);

                shine.anchorMin = cntrl.Rect.anchorMin;
                shine.anchorMax = cntrl.Rect.anchorMax;
                shine.anchoredPosition = pos;
                // The shine is 100 larger than the control on each axis; with several controls it
                // ends up around the last one.
                shine.sizeDelta = cntrl.Rect.sizeDelta + new Vector2(100, 100);
            }

            if (f)
            {
                shine.gameObject.SetActive(true);
            }

            view.PlayAnimation(PSYAnimationEvent.Custom4);

           
            ShowAdditionalPanel(panel);
        }
    }

    private void Clear()
    {
        ARController cntrl = null;
        // Walking backwards keeps RemoveAt from shifting entries not yet restored, and undoes the
        // moves in reverse order.
        for (int n = cont.Count - 1; n >= 0; n--)
        {
            cntrl = cont[n];
            cntrl.transform.SetParent(parents[n]);
            cntrl.transform.SetSiblingIndex(siblings[n]);
            cntrl.SetPosition(positions[n], false);

            cont.RemoveAt(n);
            parents.RemoveAt(n);
            siblings.RemoveAt(n);
            positions.RemoveAt(n);
        }
    }

    #region override

    protected override void OnChildClick(PSYViewEventArgs e)
    {
        // Child 100 is the skip button; it raises a SkipTutor button-down event.
        if (e.index == 100)
        {
            PSYParams param = new PSYParams();
            param.Add(ButtonKey.SkipTutor);
            param.Add(ButtonMode.Down);
            PSYGUI.Event(PSYEvent.Button, param);
        }
    }

    protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
    {
        switch (e)
        {
            case PSYAnimationEvent.Enable:
                // View index 10 triggers the skip-button move: after it enables, the button goes
                // onto the task text, and after it disables, back onto the background, with
                // Custom1 replayed each time.
                switch (cont.view.index)
                {
                    case 10:
                        skipButtonParent.SetParent(taskPanel.view.GetWidget("TaskText").Rect);
                        skipPanel.view.PlayAnimation(PSYAnimationEvent.Custom1);
                        break;
                    
                }
                break;

            case PSYAnimationEvent.Disable:

                switch (cont.view.index)
                {
                    case 10:
                        skipButtonParent.SetParent(view.GetWidget("Background").Rect);
                        skipPanel.view.PlayAnimation(PSYAnimationEvent.Custom1);
                        break;

                }
            
                break;

            case PSYAnimationEvent.Actuate:
                // Only this window's own Actuate continues into Cease, and only its Cease reveals
                // the task panel.
                if (cont.view != view) return;

                view.PlayAnimation(PSYAnimationEvent.Cease);
                break;


            case PSYAnimationEvent.Cease:
                if (cont.view != view) return;

                if (!string.IsNullOrEmpty(taskPanel.view.GetWidget("TaskText").text))
                {
                    taskPanel.view.PlayAnimation(PSYAnimationEvent.Enable);
                }
                break;
        }
    }

    #endregion
}
