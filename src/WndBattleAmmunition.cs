/*
 * Builds the in-battle consumable bar: one radio group per configured slot type, each holding one
 * equipment item per slot, spread across a fixed total width. Init lays out the groups and items,
 * records a slot ID for each item in consumableSlotId, subscribes to the current unit and fills
 * the items. Consumable-used messages refill the items, and a newly created own battle unit
 * rebuilds the whole bar. Clicking item 0 or item 1 sends a Slot_1 or Slot_2 button-down event.
 */
using RENRELOR;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class WndBattleAmmunition : ARController, ISubscriber{

	public int groupSpacing;
	public IUIUnit currentUnit;
	public RectTransform panel;

	public ConsumableSlotType[] consumableSlotType;
	public List<int> consumableSlotId;

	[HeaderAttribute("Параметры")]
	public int slotsTotalAreaWidth = 700;
	public Vector2 groupSpacingClamp = new Vector2(25f, 100f);

	public int slotSize = 80;
	private int slotSpacing = 10;

	private List<ItemEquipmentBattle> items = new List<ItemEquipmentBattle>();
	private List<ARController> groups = new List<ARController> ();

    protected override void Init()
    {
		if (StaticType.Input.Instance<IInput> ().IsMobile) {
			this.panel.anchoredPosition = new Vector2(0f, this.panel.anchoredPosition.y);
		}
		items.Clear ();
		groups.Clear();
		List<int> consumablesSlotsWidth = new List<int>();
		int totalWidth = 0;
		int c = 0;
		foreach (ConsumableSlotType i in consumableSlotType) {
			int slotsCount = RENRELOR.StaticContainer.MainData.GetSlotsCount(i);
			// A group's width is its slots plus the gaps between them: 2 slots of 80 with spacing
			// 10 give 170.
			consumablesSlotsWidth.Add(slotsCount * slotSize + (slotsCount - 1) * slotSpacing);
			totalWidth += consumablesSlotsWidth[c];
			c++;
		}
		// The leftover width is split among the gaps between consumable types and clamped to
		// groupSpacingClamp: 700 minus 340 over 2 gaps gives 180, which is clamped to 100.
		this.groupSpacing = (this.slotsTotalAreaWidth - totalWidth) / (ARGUEStatic.ConsumableTypes.Count - 1);
		this.groupSpacing = (int)Mathf.Clamp ((float)this.groupSpacing, this.groupSpacingClamp.x, this.groupSpacingClamp.y);
		c = 0;
		int d = 0;
		// The cursor starts at the left edge, moves half a group to that group's center, then
		// moves the other half plus the spacing. With 700 and 170, the first center is -265 and
		// the cursor ends at -80.
		int num2 = -this.slotsTotalAreaWidth / 2;
		foreach (ConsumableSlotType i in consumableSlotType) {
			int slotsCount = RENRELOR.StaticContainer.MainData.GetSlotsCount(i);
			// Kills existing EquipGroup children, at most slotsCount of them, and stops early once
			// GetChild returns none.
			for (int j = 0; j < slotsCount; j++) {	
				ARController a = (ARController)this.GetChild (PSYItem.EquipGroup, -1);
				if (a == null) {
					break;
				}
				a.view.Kill();
			}
			ARController a2 = (ARController)this.AddChild(PSYItem.EquipGroup, panel);
			a2.view.index = this.groups.Count;
			num2 += consumablesSlotsWidth[c] / 2;
			a2.transform.localPosition = new Vector3((float)num2, 0f, 0f);
			num2 += consumablesSlotsWidth[c] / 2 + this.groupSpacing;
			a2.view.isRadioGroup = true;
			this.groups.Add (a2);
			a2.view.SetWidget ("Background", new Vector2 (0f, 0f), false);
            ItemEquipmentBattle b = null;
			int groupStart = this.items.Count;
			for (int j = 0; j < slotsCount; j++) {
				// A slot type that is missing from ConsumableTypes or lies beyond
				// ConsumablesSlotGroupStartIndex is logged, and each of its slots is skipped,
				// leaving the group empty.
				int idx = ARGUEStatic.ConsumableTypes.IndexOf (consumableSlotType [a2.view.index]);
				if ((idx < 0) || (ARGUEStatic.ConsumablesSlotGroupStartIndex.Count <= idx)) {
					Debug.LogError("ARGUEStatic.ConsumablesSlotGroupStartIndex.Count is '" + ARGUEStatic.ConsumablesSlotGroupStartIndex.Count + "' bot we try to get '" + idx + "'", this);
					continue;
				}
				int num3 = ARGUEStatic.ConsumablesSlotGroupStartIndex[idx];
				// GetForSlot looks up an item's slot ID by that item's position in items.
				consumableSlotId.Add (RENRELOR.StaticContainer.MainData.GetSlotIDByCommonNumber (num3 + j));
				b = (ItemEquipmentBattle)a2.AddChild (PSYItem.EquipmentBattle);
				b.view.index = d++;
				b.GetComponent<RectTransform>().sizeDelta = new Vector2((float)this.slotSize, (float)this.slotSize);
				this.items.Add (b);
			}
			for (int j = groupStart; j < this.items.Count; j++) {
				b = this.items [j];
				// Only this group's items are positioned, by their index within the group and
				// relative to the group's center.
				b.Rect.anchoredPosition = new Vector2(PSYTools.GetCenteredItemsPosition (this.items.Count - groupStart, j - groupStart, b.Rect.sizeDelta.x, (float)this.slotSpacing), 0f);
			}
			c++;
		}
		if (this.currentUnit != null) {
			this.currentUnit.RemoveSubscriber (this);
		}
		// The subscription moves from the previous unit to the current one.
		this.currentUnit = ARGUEStatic.CurrentUnit;
		this.currentUnit.AddSubscriber (this);
		this.UpdateUI ();
	}

    protected override void OnViewClose()
    {
    }

	protected override void OnChildMouseDown(PSYViewEventArgs e)
	{
		PSYItem item = e.item;
		if (item != PSYItem.EquipmentBattle)
		{
		}
		else
		{
			PSYParams param = new PSYParams (false);
			if (e.index == 0) {
				param.Add (new object[]{
					RENRELOR.ButtonKey.Slot_1
				});
				param.Add (new object[]{
					RENRELOR.ButtonMode.Down
				});
			}
			if (e.index == 1) {
				param.Add (new object[]{
					RENRELOR.ButtonKey.Slot_2
				});
				param.Add (new object[]{
					RENRELOR.ButtonMode.Down
				});
			}
			PSYGUI.Event (PSYEvent.Button, param);
		}
	}

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
		if (e == PSYEvent.UnitBattleCreated) {
			// Only the local player's unit triggers a rebuild; other units are ignored.
			IUnitBehaviour unit = param.Get<IUnitBehaviour>(0, null, true);
			if ((unit == null) || !unit.IsMine) {
				return;
			}
			this.currentUnit.RemoveSubscriber (this);
			this.currentUnit = ARGUEStatic.CurrentUnit;
			this.currentUnit.AddSubscriber (this);
			this.Init ();
		} else if (e == PSYEvent.ToHangar) {
			this.currentUnit.RemoveSubscriber (this);
		}
    }

	private void UpdateUI()
	{
		for (int i = 0; i < this.items.Count; i++) 
		{
			this.items[i].Setup (this.GetForSlot (i).ToParam ());
		}
	}

	/// <summary>
	/// Returns the consumable installed in this item's recorded slot on the battle controller's
	/// current unit, or null when nothing there matches.
	/// </summary>
	private IUIConsumable GetForSlot(int slot)
	{
		IUnitBehaviour currentUnit = RENRELOR.StaticType.BattleController.Instance<IBattleController>().CurrentUnit;
		IConsumable[] arr = currentUnit.InstalledBattleConsumables.GetArray();
		for (int i = 0; i < arr.Length; i++) 
		{
			if (arr[i].SlotID == this.consumableSlotId[slot])
			{
				return (IUIConsumable)arr[i];
			}
		}
		return null;
	}

    public void Reaction(Message message, params object[] parameters)
    {
        if (message != Message.ConsumableUsed)
        {
            return;
        }
        this.UpdateUI();
    }

    public string Description
    {
        get
        {
            return string.Empty;
        }
        set
        {
            this.name = value;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.currentUnit.RemoveSubscriber(this);
    }
}
