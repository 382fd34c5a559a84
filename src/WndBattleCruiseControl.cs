/*
 * Shows the cruise control button and mirrors the cruise state. Init removes the button on
 * tutorial maps; on mobile input it plays Custom3 on the button and shows its Image. It also
 * places this window just before the BattleCenter window. Pressing button 0 sends a CruiseControl
 * Down button event. A CruiseControleStateChanged event plays Custom1 when cruise is active and
 * Custom2 when it is not, on the whole view on desktop and on the button on mobile.
 */
using RENRELOR;

public class WndBattleCruiseControl : ARController
{
    private bool cruiseIsActive;
    private PSYView buttonView;
    protected override void Init()
    {
        base.Init();
        // The first child is used as the button view.
        buttonView = GetChild(0).view;
        if (ExtensionMethods.Instance<ISceneManager>(StaticType.SceneManager).CurrentMap.MapType == MapType.Tutorial)
        {
            buttonView.Kill();
            view.EnableWidget("Back", false);
        }
        else if (ExtensionMethods.Instance<RENRELOR.IInput>(StaticType.Input).IsMobile)
        {
            buttonView.PlayAnimation(PSYAnimationEvent.Custom3);
            buttonView.EnableWidget("Image", true);
            view.EnableWidget("Back",false);
        }
        // Takes the sibling position just before the BattleCenter window.
        Rect.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.BattleCenter) - 1);
    }

    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        switch (e.item)
        {
            case PSYItem.Button:
                {
                    var i = e.index;
                    switch (i)
                    {
                        case 0:
                            {
                                var param = PSYParams.New(ButtonKey.CruiseControl, ButtonMode.Down);
                                PSYGUI.Event(PSYEvent.Button, param);
                                break;
                            }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Nothing is animated when buttonView is null.
    /// </summary>
    private void OnChangeState(bool val)
    {
        cruiseIsActive = val;
        if (buttonView != null)
        {
            if (!ExtensionMethods.Instance<RENRELOR.IInput>(StaticType.Input).IsMobile)
                view.PlayAnimation(
                    cruiseIsActive ? PSYAnimationEvent.Custom1 : PSYAnimationEvent.Custom2);
            else
                buttonView.PlayAnimation(
                    cruiseIsActive ? PSYAnimationEvent.Custom1 : PSYAnimationEvent.Custom2);
        }
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.CruiseControleStateChanged:
                OnChangeState(param.Get<bool>(0));
                break;
        }
    }
}
