/*
 * Shows battle chat messages as a short stacked list in which older lines are fainter and
 * eventually expire. ChatMessage events go to AddMessageChat, which queues a message if the last
 * one was shown less than 0.2 seconds ago or if others are already waiting. TimerRoutine is
 * started in Init through the routine manager and stopped on view destroy. It ticks once a second,
 * releases at most one queued message per tick and counts down messageDestroyTime. Each displayed
 * message restarts that countdown, and when it runs out the oldest line is removed. At most
 * maxCountMessages lines are kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RENRELOR;

public class WndBattleChatMessage : ARController
{
    [SerializeField]
    private ARController panelForMessagess;
    [SerializeField]
    private List<ItemBattleChatMessage> items = new List<ItemBattleChatMessage>();
    [SerializeField]
    private int maxCountMessages = 5;
    [SerializeField]
    private Clamper messageDestroyTime = new Clamper(15);

    /// <summary>
    /// Time.time of the last displayed message; together with displayingInterval it keeps displayed
    /// messages 0.2 s apart.
    /// </summary>
    private float lastMessageTime;
    private List<PSYParams> waitingMessages = new List<PSYParams>();
    private float displayingInterval = 0.2f;

    protected override void Init()
    {
        ExtensionMethods.Instance<IRoutineManager>(StaticType.RoutineManager).StartStaticRoutine(this, TimerRoutine());
    }

    protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
    {
        switch (e)
        {
            case PSYAnimationEvent.Enable:
                {
            if (ExtensionMethods.Instance<IMainCamera>(StaticType.MainCamera).SpectatorMode)
			{
				    panelForMessagess.Rect.localPosition = new Vector3(panelForMessagess.Rect.localPosition.x, 0f, panelForMessagess.Rect.localPosition.z );
			}
                break;
                }
        }
    }
    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.ChatMessage:
                ChatMessage chatMessage = param.Get<ChatMessage>(0);
                // Minimap and text messages are shown only when the int parameter matches the
                // local team; other message kinds always pass.
                if (chatMessage == ChatMessage.MiniMap || chatMessage == ChatMessage.TextMessage)
                {
                    if (StaticContainer.GameManager.Team != param.Get<int>(0)) return;
                }
                AddMessageChat(param);
                break;
            case PSYEvent.OnSpectate:
                if (ExtensionMethods.Instance<IMainCamera>(StaticType.MainCamera).SpectatorMode)
                {
				    panelForMessagess.Rect.localPosition = new Vector3(panelForMessagess.Rect.localPosition.x, 0f, panelForMessagess.Rect.localPosition.z );
                }
                break;
        }
    }

    /// <summary>
    /// Makes room before an add: at maxCountMessages or more lines the oldest is destroyed. With
    /// remove set, it only drops the oldest line and returns without replaying animations.
    /// </summary>
    private void UpdatePositionItems(bool remove = false)
    {
        if (items.Count == 0) return;

        if (items.Count >= maxCountMessages || (remove && items.Count > 0))
        {
            ItemBattleChatMessage item = items[0];
            item.view.Kill();
            items.Remove(item);
        }

        if (remove) return;

        for (int i = 0; i < items.Count; i++)
        {
            items[i].view.PlayAnimation(PSYAnimationEvent.Custom1);
            // Alpha rises with the index, so the newest lines are brightest: with 4 lines the
            // values are 0.325, 0.65, 0.975 and 1.3.
            items[i].CanvasGroup.alpha = ((i + 1) * 1.3f) / items.Count;
        }
    }

    public void AddMessageChat(PSYParams param, bool isAwaiting = false)
    {
        if (!isAwaiting)
        {
            // Queues the message when it is too soon or when others are waiting, so arrival order
            // is kept; queued messages come back with isAwaiting set and skip this check.
            if (displayingInterval > Time.time - lastMessageTime || waitingMessages.Count > 0)
            {
                waitingMessages.Add(param);
                return;
            }
        }

        lastMessageTime = Time.time;
        // Each displayed message restarts the expiry countdown.
        messageDestroyTime.Refresh();

        UpdatePositionItems();

        ItemBattleChatMessage item = null;
        {
            item = (ItemBattleChatMessage)panelForMessagess.AddChild(PSYItem.BattleChatMessage, null);
        }

        item.Setup(param);

        // The new line starts at the panel origin and plays Custom2, while the existing lines
        // played Custom1 in UpdatePositionItems.
        item.rectTransform.anchoredPosition = Vector2.zero;
        item.view.PlayAnimation(PSYAnimationEvent.Custom2);

        items.Add(item);
    }

    private IEnumerator TimerRoutine()
    {
        while (true)
        {
            // Each one-second tick lowers the countdown by one. Starting from 15, the oldest line
            // is removed after about 15 seconds without a new message, and then the countdown
            // restarts for the next line.
            while (!messageDestroyTime.Minimum)
            {
                if (waitingMessages.Count > 0 && displayingInterval <= Time.time - lastMessageTime)
                {
                    AddMessageChat(waitingMessages[0], true);
                    waitingMessages.RemoveAt(0);
                }
                --messageDestroyTime.Current;
                yield return new WaitForSeconds(1);
            }
            UpdatePositionItems(true);
            messageDestroyTime.Refresh();
            yield return null;
        }
    }

    protected override void OnViewDestroy()
    {
        // Stops TimerRoutine, which loops forever and was started with this window as its owner.
        ExtensionMethods.Instance<IRoutineManager>(StaticType.RoutineManager).StopAllStaticRoutines(this);
    }
}
