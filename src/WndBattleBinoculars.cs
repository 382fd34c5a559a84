/*
 * Binocular overlay for battle. A button sends the zoom key, and camera-state events play Custom1
 * on the frame while zoom is selected and Custom2 otherwise; on mobile the button plays the same
 * animations.
 */
using RENRELOR;
using UnityEngine;

public class WndBattleBinoculars : ARController
{
    [SerializeField]
    private PSYView panelFrame;

    [SerializeField]
    private PSYView buttonBinocularView;

    private bool isMobile = false;

	protected override void Init()
	{
		base.Init();
		this.isMobile = RENRELOR.StaticType.Input.Instance<RENRELOR.IInput>().IsMobile;
		if (!this.isMobile)
		{
			// The on-screen button is kept only on mobile; on other platforms it is removed at
			// Init and never animated.
			this.buttonBinocularView.Kill();
		}
		// Places the overlay one position below BattleCenter in sibling order.
		this.Rect.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.BattleCenter) - 1);
	}
	protected override void OnChildMouseDown(PSYViewEventArgs e)
	{
		PSYItem item = e.item;
		if (item != PSYItem.Button)
		{
		}
		else
		{
			int index = e.index;
			if (index != 0)
			{
			}
			else
			{
				PSYGUI.Event(PSYEvent.Button, PSYTools.ToParam(RENRELOR.ButtonKey.Zoom));
			}
		}
	}
	private void OnChangeZoomState(bool selected)
	{
		this.panelFrame.PlayAnimation((!selected) ? PSYAnimationEvent.Custom2 : PSYAnimationEvent.Custom1);
		if (this.isMobile)
		{
			this.buttonBinocularView.PlayAnimation((!selected) ? PSYAnimationEvent.Custom2 : PSYAnimationEvent.Custom1);
		}
	}
	public override void PSYEventHandler(PSYEvent e, PSYParams param)
	{
		if (e != PSYEvent.CameraStateSwitched)
		{
		}
		else
		{
			this.OnChangeZoomState(param.Get<bool>(0, null, true));
		}
	}
}
