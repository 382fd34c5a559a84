/*
 * Fills a fixed set of item widgets with the consumables installed on the local player's battle
 * unit. Init works out which slot IDs this panel shows and subscribes to the current unit. Widgets
 * refresh on view activate and open, on a ConsumableUsed message, when the player's own battle
 * unit is created, and on a notifying debuff for that unit. Widget i shows the installed
 * consumable whose SlotID equals consumableSlotId[i], or is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENRELOR;

public class BattleConsumablesClass : ARController, ISubscriber
{
	protected IUIUnit currentUnit;

	[SerializeField]
	protected List<ItemConsumableBattle> items;

	[SerializeField]
	protected ConsumableSlotType[] consumableSlotType;

	[SerializeField]
	private ARController panel;

	[SerializeField]
	private List<RectTransform> templatePosition;

	[SerializeField]
	private Sprite imageEmptySlot;

	[SerializeField]
	private Sprite imageFullSlot;

	[SerializeField]
	protected List<int> consumableSlotId = new List<int>();

	protected override void Init()
	{
		// Slot IDs are the group start of the type at consumableSlotType[view.index] plus 0 to
		// count-1; a type at position 2 with starts 0, 3, 6 and 3 slots gives 6, 7, 8. The count
		// always comes from the Consumables type.
		int slotsCount = StaticContainer.MainData.GetSlotsCount(ConsumableSlotType.Consumables);
		for (int i = 0; i < slotsCount; i++)
		{
			int num = ARGUEStatic.ConsumableTypes.IndexOf(consumableSlotType[base.view.index]);
			if (num < 0 || ARGUEStatic.ConsumablesSlotGroupStartIndex.Count <= num)
			{
				Debug.LogError("ARGUEStatic.ConsumablesSlotGroupStartIndex.Count is '" + ARGUEStatic.ConsumablesSlotGroupStartIndex.Count + "' bot we try to get '" + num + "'", this);
			}
			else
			{
				int num2 = ARGUEStatic.ConsumablesSlotGroupStartIndex[num];
				this.consumableSlotId.Add(num2 + i);
			}
		}
		this.currentUnit = ARGUEStatic.CurrentUnit;
		this.currentUnit.RemoveSubscriber(this);
		this.currentUnit.AddSubscriber(this);
		this.UpdateUI(true);
	}

	protected override void OnViewActivate()
	{
		this.UpdateUI(false);
	}

	protected override void OnViewOpen()
	{
		this.UpdateUI(false);
	}

	protected void UpdateUI(bool newInit)
	{
		List<IUIConsumable> list = new List<IUIConsumable>();
		for (int i = 0; i < this.items.Count; i++)
		{
			list.Add(this.GetForSlot(i));
		}
		for (int j = 0; j < list.Count; j++)
		{
			// A missing consumable sets up the widget with empty params; otherwise it gets the
			// consumable and the newInit flag.
			if (list[j] == null)
			{
				this.items[j].Setup(new PSYParams(false));
			}
			else
			{
				this.items[j].Setup(new PSYParams(false)
				{
					list[j],
					newInit
				});
			}
		}
	}

	protected IUIConsumable GetForSlot(int slot)
	{
		if (this.currentUnit == null)
		{
			return null;
		}
		// Consumables are read from ARGUEStatic.CurrentBattleUnit; currentUnit only gates the
		// lookup.
		List<IConsumable> list = ARGUEStatic.CurrentBattleUnit.InstalledBattleConsumables.GetList();
		for (int i = 0; i < list.Count; i++)
		{
			if (this.consumableSlotId.Count > slot)
			{
				if (list[i].SlotID == this.consumableSlotId[slot])
				{
					return (IUIConsumable)list[i];
				}
			}
		}
		return null;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.currentUnit.RemoveSubscriber(this);
	}

	public string Description
	{
		get
		{
			return string.Empty;
		}
		set
		{
			base.name = value;
		}
	}

	public void Reaction(Message message, params object[] parameters)
	{
		if (message != Message.ConsumableUsed)
		{
			return;
		}
		this.UpdateUI(false);
	}

	public override void PSYEventHandler(PSYEvent e, PSYParams param)
	{
		switch (e)
		{
		case PSYEvent.UnitBattleCreated:
		{
			IUnitBehaviour unitBehaviour = param.Get<IUnitBehaviour>(0, null, true);
			// Units of other players are ignored; for the own unit the subscription moves from the
			// previous unit to the new one.
			if (unitBehaviour.Data.playerId != StaticContainer.BattleController.MyPlayerId)
			{
				return;
			}
			if (this.currentUnit != null)
			{
				this.currentUnit.RemoveSubscriber(this);
			}
			this.currentUnit = (IUIUnit)unitBehaviour.UnitBattle;
			this.currentUnit.AddSubscriber(this);
			this.UpdateUI(true);
			break;
		}
		case PSYEvent.UnitBattleDestroyed:
			break;
		case PSYEvent.ToHangar:
			this.currentUnit.RemoveSubscriber(this);
			break;
		case PSYEvent.DeBuff:
		{
			Buff buff = param.Get<Buff>(0, null, true);
			if (this.currentUnit != null)
			{
				if (buff != null && buff.CurrentController != null)
				{
					if (buff.CurrentController.ID == this.currentUnit.ID)
					{
						if (buff.Notification)
						{
							this.UpdateUI(false);
						}
					}
				}
			}
			break;
		}
		default:
			return;
		}
	}
}
