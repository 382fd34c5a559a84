/*
 * Turns clicks on chat buttons into GUI events and plays child animations when the panel opens or
 * closes. A mouse-down on a Button child packs the clicked chat item's key, mode, voice key, name
 * and test message into a parameter set and raises a Button event. When the Close animation
 * completes, the view is killed.
 */
using PSY;
using UnityEngine;
using RENRELOR;

public class ItemBattleChatButtons : ARController
{
    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        var item = e.item;
        if (item != PSYItem.Button)
            return;

        // A direct cast throws if the controller is of another type rather than yielding null, so
        // the null check below only catches a null controller.
        ItemChatBattle chatButton = (ItemChatBattle)e.controller;
        if (chatButton != null)
        {
            PSYParams massage = new PSYParams();
            massage.Add(ButtonKey.Chat);
            massage.Add(ButtonMode.Up);
            massage.Add(chatButton.VoiceKey);
            massage.Add(chatButton.chatByttonName);
            massage.Add(chatButton.testMessage);

            PSYGUI.Event(PSYEvent.Button, massage);
        }
    }

    protected override void OnViewClose()
    {
        for (int i = 0; i < Children.Count; i++)
        {
            Children[i].view.PlayAnimation(PSYAnimationEvent.Disable);
        }
    }

    protected override void OnViewOpen()
    {
        for (int i = 0; i < Children.Count; i++)
        {
            Children[i].view.PlayAnimation(PSYAnimationEvent.Enable);

        }
    }

    protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
    {
        if (e == PSYAnimationEvent.Close) view.Kill();
    }
}
