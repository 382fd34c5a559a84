/*
 * Shows the local unit's debuffs in two places: a central notification that announces each debuff
 * as it is added or removed, and a panel of up to three slot items. DeBuff events for the unit's
 * own indicator drive both. Added debuffs wait in a queue while a notification is playing, and
 * OnViewAnimationCompleted on the central panel releases the next one. When the local player's
 * unit is destroyed, every slot item is removed, the queue is cleared and the central panel plays
 * Custom2.
 */
using System.Collections.Generic;
using UnityEngine;
using RENRELOR;

public class WndBattleDebuff : ARController
{
    [SerializeField]
    private ARController panelCenter;
    [SerializeField]
    private ARController panelDeBuff;
    [SerializeField]
    private string patchSprites;
    [SerializeField]
    private List<Transform> templatesPositionItemDeBuff;

    /// <summary>
    /// Maps a debuff ID to its slot index, 0 to 2; together with slotItem it links each shown
    /// debuff to its item.
    /// </summary>
    private Dictionary<int, int> debaffSlot = new Dictionary<int, int>();
    /// <summary>
    /// Maps a slot index to the item shown in that slot.
    /// </summary>
    private Dictionary<int, ItemBattleDebuf> slotItem = new Dictionary<int, ItemBattleDebuf>();

    /// <summary>
    /// Number of filled slots; the panel opens on the first one and closes at zero.
    /// </summary>
    private int debuffsCount;
    private bool centralNotifyIsActive;
    private List<IUIDeBuff> waitingNotifies = new List<IUIDeBuff>();

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.DeBuff:
                IUIDeBuff deBuff = param.Get<IUIDeBuff>(0);
                // Debuffs without Notification are not shown at all.
                if (!deBuff.Notification) return;
                bool add = param.Get<bool>(0);
                bool update = param.Get<bool>(1);
                if (deBuff.Indicator.IsMine)
                {
                    if (add)
                    {
                        ShowCentralNotification(deBuff, true);
                        AddItemToDeBuffToPanel(deBuff, update);
                    }
                    else
                    {
                        ShowCentralNotification(deBuff, false);
                        RemoveItemFromDeBuffToPanel(deBuff);
                    }
                }
                break;
            case PSYEvent.UnitBattleDestroyed:
				int myPlayerId = ExtensionMethods.Instance<IBattleController>(StaticType.BattleController).MyPlayerId;
                if (myPlayerId !=
                    param.Get<int>(0)) return;
                // Items are copied out first because RemoveItemFromDeBuffToPanel removes entries
                // from slotItem, which must not change while it is being enumerated.
                List<ItemBattleDebuf> debuffItems = new List<ItemBattleDebuf>(slotItem.Count);
                foreach (var keyValue in slotItem)
                    debuffItems.Add(keyValue.Value);
                for (int i = 0; i < debuffItems.Count; i++)
                    RemoveItemFromDeBuffToPanel(debuffItems[i].Debuff);
                waitingNotifies.Clear();
                panelCenter.view.PlayAnimation(PSYAnimationEvent.Custom2);
                break;
            default:
                break;
        }
    }

    private void ShowCentralNotification(IUIDeBuff deBuff, bool enableDeBuff)
    {
        // The icon name needs at least 2 characters because the last 2 are cut off before the
        // sprite is loaded; for example, fire01 loads fire.
        if (deBuff.NameIcon.Length < 2)
        {
            Debug.LogError("Нет иконки баффа: " + deBuff.Description);
            return;
        }

        // A newly added debuff waits while another notification plays; removal notices skip the
        // queue and play immediately.
        if (enableDeBuff && centralNotifyIsActive)
        {
            waitingNotifies.Add(deBuff);
            return;
        }

        centralNotifyIsActive = true;

        panelCenter.view.SetWidget("Text", deBuff.Description);
        panelCenter.view.SetWidget("Icon",
            ARGUETools.LoadSprite(patchSprites, deBuff.NameIcon.Substring(0, deBuff.NameIcon.Length - 2)));
        panelCenter.view.PlayAnimation(
            enableDeBuff ? PSYAnimationEvent.Custom3 : PSYAnimationEvent.Custom2);
    }

    public void AddItemToDeBuffToPanel(IUIDeBuff deBuff, bool update = false)
    {
        if (debuffsCount == 0)
        {
            panelDeBuff.view.PlayAnimation(PSYAnimationEvent.Custom1);
        }
        ItemBattleDebuf item = null;
        // A new ID takes the lowest free slot 0, 1 or 2 and moves to that slot's template
        // position; when all three slots are taken it is not shown.
        if (!debaffSlot.ContainsKey(deBuff.ID))
        {
            for (int i = 0; i < 3; i++)
            {
                if (!debaffSlot.ContainsValue(i))
                {
                    {
                        item = (ItemBattleDebuf)panelDeBuff.AddChild(PSYItem.BattleDebuf, (Transform)null);
                    }
                    debaffSlot.Add(deBuff.ID, i);
                    slotItem.Add(i, item);
                    item.transform.position = templatesPositionItemDeBuff[i].position;

                    item.Setup(PSYTools.ToParam(deBuff).Add(update));
                    debuffsCount++;
                    break;
                }
            }
            return;
        }

        // A known ID reuses its item, which is set up again with the update flag.
        item = slotItem[debaffSlot[deBuff.ID]];
        PSYParams param = new PSYParams();
        param.Add(deBuff);
        param.Add(update);
        item.Setup(param);
    }

    public void RemoveItemFromDeBuffToPanel(IUIDeBuff deBuff)
    {
        if (debaffSlot.ContainsKey(deBuff.ID))
        {
            slotItem[debaffSlot[deBuff.ID]].view.Kill();
            slotItem.Remove(debaffSlot[deBuff.ID]);
            debaffSlot.Remove(deBuff.ID);
            debuffsCount--;
        }
        // Checked even when the ID was not found, so removing an unknown debuff while none are
        // shown replays Custom2.
        if (debuffsCount == 0)
        {
            panelDeBuff.view.PlayAnimation(PSYAnimationEvent.Custom2);
        }
    }

    protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
    {
        // Only animations of the central panel end a notification; the next queued one is shown
        // after that.
        if (cont.view != panelCenter.view) return;
        centralNotifyIsActive = false;
        if (waitingNotifies.Count > 0)
        {
            ShowCentralNotification(waitingNotifies[0], true);
            waitingNotifies.RemoveAt(0);
        }
    }
}
