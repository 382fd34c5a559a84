/*
 * Toggles a battle chat button panel together with the mouse cursor. The panel is created as a
 * child the first time it is shown, and after that is opened or closed with Open and Close.
 * Showing it enables the cursor at once; hiding it disables the cursor after a 0.2 second
 * coroutine delay. The BattleChat input key toggles the panel, button 100 shows it only while it
 * does not yet exist, and any other button hides it.
 */
using System.Collections;
using UnityEngine;
using RENRELOR;

public class WndBattleChat : ARController
{
    [SerializeField]
    private PSYView panelButton;
    [SerializeField]
    private PSYView panelChat;

    /// <summary>
    /// Current shown state; ShowButtons returns early when asked for the state it already has.
    /// </summary>
    private bool buttonsIsActive;

    private void ShowButtons(bool val)
    {
        if (buttonsIsActive == val) return;
        buttonsIsActive = val;

        if (val)
        {
            if (panelChat != null)
            {
                panelChat.Open(false);
            }
            else
            {
                // After the panel is created, this window moves to the end of its parent's
                // children, the panel takes the first slot inside it, and the BattleCenter window
                // is placed right after this one.
                panelChat = AddChild(PSYItem.BattleChatButtons, Rect).view;
                Rect.SetSiblingIndex(Rect.parent.childCount - 1);
                panelChat.Rect.SetSiblingIndex(0);
                PSYGUI.SetWindowSiblingIndex(PSYWindow.BattleCenter, Rect.GetSiblingIndex() + 1);
            }
        }
        else
        {
            // Hiding before the panel was ever created changes only the flag and sends no cursor
            // event.
            if (panelChat == null) return;
            panelChat.Close(false);
        }

        if (buttonsIsActive)
        {
            PSYGUI.Event(PSYEvent.EnableCursor, PSYTools.ToParam(buttonsIsActive));
        }
        else
        {
            StartCoroutine(DisableCursorDelay());
        }
    }
    private IEnumerator DisableCursorDelay()
    {
        yield return new WaitForSeconds(0.2f);
        PSYGUI.Event(PSYEvent.EnableCursor, PSYParams.New(false));
    }

    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        switch (e.item)
        {
            case PSYItem.Button:
                switch (e.index)
                {
                    case 100:
                        ShowButtons(panelChat == null);
                        break;
                    default:
                        ShowButtons(false);
                        break;
                }
                break;
        }
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.Input:
                var key = param.Get<ButtonKey>(0);
                if (key != ButtonKey.BattleChat) break;
                ShowButtons(!buttonsIsActive);
                break;
        }
    }
}
