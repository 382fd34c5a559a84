/*
 * Shows a drag indicator while the mouse is held down on this window. Mouse down sets
 * needMoveIndicator. The next Update that has a current unit places the indicator and its floating
 * knob at the cursor and plays Custom1, then moves the knob horizontally with the cursor. Mouse up
 * clears both flags and plays Custom2.
 */
using UnityEngine;
using RENRELOR;

public class WndBattleControls : ARController
{
    [SerializeField]
    private PSYView indicator;
    [SerializeField]
    private Transform indicatorFloat;

    /// <summary>
    /// Set once the indicator has been placed for the current press, so the start position is
    /// captured only on the first frame of the press.
    /// </summary>
    private bool indicatorVisible;
    private bool needMoveIndicator;
    private Vector3 startPositionIndicator = new Vector3();

    [SerializeField]
    private float maxDeltaFloat = 50;

    protected override void Init()
    {
        base.Init();
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.UnitBattleGot:
                break;
            default:
                break;
        }
    }

    protected virtual void Update()
    {
        // Nothing moves while there is no current unit, even if the mouse is held.
        if (!StaticContainer.BattleController.CurrentUnit)
            return;
        MouseMethod();
    }

    private void MouseMethod()
    {
        if (needMoveIndicator)
        {
            if (!indicatorVisible)
            {
                indicatorVisible = true;
                indicator.PlayAnimation(PSYAnimationEvent.Custom1);
                startPositionIndicator = Input.mousePosition;
                indicator.transform.position = startPositionIndicator;
                indicatorFloat.position = startPositionIndicator;
            }
            // The knob follows the cursor only while the cursor is within maxDeltaFloat pixels of
            // the start x. With 50, a cursor 70 px away leaves the knob where it last was; y and z
            // always stay at the start values.
            if (Mathf.Abs(startPositionIndicator.x - Input.mousePosition.x) < maxDeltaFloat)
            {
                indicatorFloat.position = new Vector3(Input.mousePosition.x,
                    startPositionIndicator.y,
                    startPositionIndicator.z
                    );
            }
        }
    }

    protected override void OnViewMouseDown(PSYViewEventArgs e)
    {
        needMoveIndicator = true;
    }

    protected override void OnViewMouseUp()
    {
        needMoveIndicator = false;
        indicatorVisible = false;
        indicator.PlayAnimation(PSYAnimationEvent.Custom2);
    }
}
