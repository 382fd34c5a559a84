/*
 * Builds the battle equipment bar: one labelled group for each consumable slot type that has
 * slots, each group holding fixed-size slot items, plus an HP bar. Init sizes and positions the
 * groups and items and records in consumableSlotIds the slot ID each item shows. UpdateUI then
 * fills each item with the unit consumable whose SlotID matches. Hit events refresh the HP bar
 * from the Clamper they carry. UnitBattleGot rereads the current unit and refreshes both the slots
 * and the HP bar.
 */
using UnityEngine;
using RENRELOR;
using System.Collections.Generic;

public class WndBattleEquipment : ARController
{
    [Header("Параметры")]
    public int slotsTotalAreaWidth = 700;
    public int groupSpacing = 0;
    public Vector2 groupSpacingClamp = new Vector2(25, 100);
    public int slotSize = 80;
    private int slotSpacing = 10;

    /// <summary>
    /// Slot IDs parallel to items: entry i is the slot shown by items[i]. Both lists are appended
    /// together in Init, and UpdateUI relies on that order.
    /// </summary>
    private List<int> consumableSlotIds = new List<int>();
    private IUIUnit currentUnit;
    private List<ItemEquipmentBattle> items = new List<ItemEquipmentBattle>();
    private List<ARController> groups = new List<ARController>();

    public ARController bar;
    public ARController panel;

    public ConsumableSlotType[] consumableSlotType;

    protected override void Init()
    {
        int totalSlots = 0;
        List<int> groupSlotsAreaWidths = new List<int>();
        int i = 0;
        foreach (var type in consumableSlotType)
        {
            int count = StaticContainer.MainData.GetSlotsCount(type);
            // Width of one group's slots with spacing between them; for example, 3 slots give 3*80
            // + 2*10 = 260.
            groupSlotsAreaWidths.Add(count * slotSize + (count - 1) * slotSpacing);
            totalSlots += groupSlotsAreaWidths[i];
            i++;
        }
        // The space left in slotsTotalAreaWidth is split over the gaps between consumable types
        // and clamped to groupSpacingClamp; for example, 700 minus 520 over 2 gaps gives 90, which
        // lies within 25 to 100.
        groupSpacing = (slotsTotalAreaWidth - totalSlots) / (ARGUEStatic.ConsumableTypes.Count - 1);
        groupSpacing = (int)Mathf.Clamp(groupSpacing, groupSpacingClamp.x, groupSpacingClamp.y);

        i = 0;
        int index = 0;
        int offset = -slotsTotalAreaWidth / 2;
        float offsetPanel = 0;
        ARController ctrl = null;
        {
            foreach (var consumableSlotType in consumableSlotType)
            {
                int slotsCount = StaticContainer.MainData.GetSlotsCount(consumableSlotType);

                // Types with no slots get no group and do not advance i, so Panel_ widgets are
                // used in order by non-empty groups only.
                if (slotsCount == 0) continue;

                var items = new List<ItemEquipmentBattle>();

                var widget = panel.view.GetWidget("Panel_" + i).Rect;
                widget.gameObject.SetActive(true);

                ctrl = (ARController)panel.AddChild(PSYItem.EquipGroup, null);
                ctrl.Rect.SetParent(widget);
                ctrl.Rect.anchoredPosition = Vector2.zero;
                ctrl.view.index = groups.Count;

                offset += groupSlotsAreaWidths[i] / 2;
                offset += groupSlotsAreaWidths[i] / 2 + groupSpacing;
                groups.Add(ctrl);
                ctrl.view.SetWidget("Text", consumableSlotType.ToString().ToUpper());
                ctrl.view.EnableWidget("Background", false);

                ItemEquipmentBattle item = null;
                for (int j = 0; j < slotsCount; j++)
                {
                    var id = ARGUEStatic.ConsumableTypes.IndexOf(consumableSlotType);
                    // A type missing from the start-index table logs an error and skips that slot,
                    // adding neither a slot ID nor an item, so consumableSlotIds stays aligned
                    // with items.
                    if (id < 0 || ARGUEStatic.ConsumablesSlotGroupStartIndex.Count <= id)
                    {
                        Debug.LogError("ARGUEStatic.ConsumablesSlotGroupStartIndex.Count is '" + ARGUEStatic.ConsumablesSlotGroupStartIndex.Count + "' bot we try to get '" + id + "'", this);
                        continue;
                    }
                    var start = ARGUEStatic.ConsumablesSlotGroupStartIndex[id];
                    // Slot numbers count up from the type's start index; for example, start 4
                    // gives common numbers 4, 5 and 6 for three slots.
                    consumableSlotIds.Add(StaticContainer.MainData.GetSlotIDByCommonNumber(start + j));
                    item = (ItemEquipmentBattle)ctrl.AddChild(PSYItem.EquipmentBattle, null);
                    item.view.index = index++;
                    item.view.isSelectable = false;

                    item.Rect.sizeDelta = new Vector2(slotSize, slotSize);
                    this.items.Add(item);

                    items.Add(item);
                }

                for (var k = 0; k < items.Count; k++)
                {
                    item = items[k];
                    // Items are centred horizontally in the group and placed one widget height
                    // below its origin.
                    item.Rect.anchoredPosition = new Vector2(
                        PSYTools.GetCenteredItemsPosition(items.Count, k, item.Rect.sizeDelta.x, slotSpacing),
                        -widget.sizeDelta.y);
                }
                widget.anchoredPosition = new Vector2(offsetPanel, widget.anchoredPosition.y);
                // The widget width includes spacing on both outer edges, e.g. 3 slots give 3*80 +
                // 4*10 = 280; the next widget's x is then 288, this width plus 8.
                widget.sizeDelta = new Vector2(slotsCount * item.Rect.sizeDelta.x + (slotsCount + 1) * slotSpacing, widget.sizeDelta.y);
                offsetPanel = widget.sizeDelta.x + 8;
                i++;
            }
            UpdateUI();

            currentUnit = ARGUEStatic.CurrentUnit;
            {
                var hp1 = currentUnit.HP;
                bar.view.SetWidget("Image", hp1.Percent);
                // The value text shows rounded current and max HP; for example, 74.6 of 120 shows
                // as 75/120.
                bar.view.SetWidget("Value", Mathf.RoundToInt(hp1.Current) + "/" + Mathf.RoundToInt(hp1.Max));
            }
        }
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        switch (e)
        {
            case PSYEvent.Hit:
                var hp = param.Get<Clamper>(0);
                bar.view.SetWidget("Image", hp.Percent);
                bar.view.SetWidget("Value", Mathf.RoundToInt(hp.Current) + "/" + Mathf.RoundToInt(hp.Max));
                break;
            case PSYEvent.UnitBattleGot:
                currentUnit = ARGUEStatic.CurrentUnit;
                UpdateUI();
                var hp1 = currentUnit.HP;
                bar.view.SetWidget("Image", hp1.Percent);
                bar.view.SetWidget("Value", Mathf.RoundToInt(hp1.Current) + "/" + Mathf.RoundToInt(hp1.Max));
                break;
        }
    }

    private void UpdateUI()
    {
        List<IUIConsumable> drawingConsumables = new List<IUIConsumable>();

        for (int i = 0; i < items.Count; i++)
        {
            // Looks up what currently sits in each item's slot.
            drawingConsumables.Add(GetForSlot(consumableSlotIds[i]));
        }
        for (int i = 0; i < drawingConsumables.Count; i++)
        {
            // For an empty slot the item is set up with no parameters.
            if (drawingConsumables[i] == null)
            {
                items[i].Setup(new PSYParams());
                continue;
            }
            PSYParams _param = new PSYParams();
            _param.Add(drawingConsumables[i]);
            items[i].Setup(_param);
        }
    }

    private IUIConsumable GetForSlot(int slot)
    {
        // Linear scan: the first consumable with a matching SlotID is returned, and null when none
        // matches.
        for (int i = 0; i < ARGUEStatic.UnitConsumables.Length; i++)
        {
            if (ARGUEStatic.UnitConsumables[i].SlotID == slot) return ARGUEStatic.UnitConsumables[i];
        }
        return null;
    }
}
