/*
 * Lays out the hangar's consumable slots as centred groups along a fixed-width strip and keeps
 * them filled with the current unit's consumables. Init makes two passes over
 * ARGUEStatic.ConsumableTypes with identical filters: the first measures each group's width, and
 * the second places the groups and their slots using those widths and the spacing derived from
 * them. Every slot gets a running index, which is also its position in items and the common number
 * used to look up its consumable. Page, purchase, consumable-death and unit-selection events
 * refresh the battle button, the ammo blocker and the slot contents.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using RENRELOR;

public class WndEquipment : ARController
{
	/// <summary>
	/// Gap between groups, computed in Init and clamped to groupSpacingClamp.
	/// </summary>
	public int groupSpacing;

	[Header("Параметры")]
	public int slotsTotalAreaWidth = 1200;
	public Vector2 groupSpacingClamp = new Vector2(25, 100);
	public int slotSize = 86;
	private int slotSpacing = 10;
	/// <summary>
	/// Index into items of the selected slot, or -1 when no slot has been selected yet.
	/// </summary>
	private int currentItem = -1;

	public ARController blocker;
	public ARController panel;
	public ARController btnBattle;

	List<ItemEquipment> items = new List<ItemEquipment>();
	private List<ARController> groups = new List<ARController>();
	

	protected override void Init()
	{
		if (PSYGUI.ResolutionParameters.clampedY)
		{
			panel.view.SetAnimationValue(PSYAnimationEvent.Open, 0, new Vector4(0, -160, 0));
			panel.Rect.anchoredPosition = new Vector2(0, -360);
		}
		UpdateButton();

		// Puts this window one sibling before PanelBot, so PanelBot is drawn over it.
		transform.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.PanelBot) - 1);

		int totalSpace = 0;
		List<int> spaceOfGroup = new List<int>();
		int counter = 0;
		foreach (ConsumableSlotType slotType in ARGUEStatic.ConsumableTypes)
		{
			if (StaticContainer.MainData.GetSlotsCount(slotType) == 0)
				continue;

			if (slotType == ConsumableSlotType.Decals)
				continue;

			// Camouflages always take two slots, whatever the data reports.
			int cCount = slotType != ConsumableSlotType.Camouflages
				? StaticContainer.MainData.GetSlotsCount(slotType)
				: 2;
			
			// Group width is slots plus the gaps between them: 3 slots give 3*86 + 2*10 = 278.
			spaceOfGroup.Add(cCount * slotSize + (cCount - 1) * slotSpacing);
			totalSpace += spaceOfGroup[counter];
			counter++;
		}
		// With the defaults, groups of 278 and 182 leave (1200 - 460) / 1 = 740, which is clamped
		// to 100. Max keeps the divisor at 1 or more when there are zero or one groups.
		groupSpacing = (slotsTotalAreaWidth - totalSpace) / Mathf.Max(counter - 1, 1);
		groupSpacing = (int)Mathf.Clamp(groupSpacing, groupSpacingClamp.x, groupSpacingClamp.y);
		counter = 0;
		int slotIndex = 0;
		// This pass must skip exactly the same types as the first pass, or spaceOfGroup[counter]
		// would pair a group with another group's width. j starts at the strip's left edge, -600
		// by default.
		for (int i = 0, j = -(slotsTotalAreaWidth / 2); i < ARGUEStatic.ConsumableTypes.Count; i++)
		{
			ConsumableSlotType slotType = ARGUEStatic.ConsumableTypes[i];
			if (StaticContainer.MainData.GetSlotsCount(slotType) == 0)
				continue;

			if (slotType == ConsumableSlotType.Decals)
				continue;

			int cCount = slotType != ConsumableSlotType.Camouflages
				? StaticContainer.MainData.GetSlotsCount(slotType)
				: 2;
			ARController g = (ARController)panel.AddChild(PSYItem.EquipGroup);
			if (slotType == ConsumableSlotType.Ammunition)
				g.tutorialID = 0;

			g.view.index = groups.Count;

			// Each group is centred half its width past j. A 278-wide first group sits at -461,
			// and j then moves to -461 + 139 + 100 = -222.
			j += spaceOfGroup[counter] / 2;
			g.transform.localPosition = new Vector3(j, 0);
			j += spaceOfGroup[counter] / 2 + groupSpacing;

			groups.Add(g);
			g.view.SetWidget("Text", "UI_" + slotType.ToString());
			// The background adds a margin on each side: 3 slots give 3*86 + 4*10 = 298.
			Vector2 bgSize = new Vector2(cCount * slotSize + (cCount + 1) * slotSpacing, 106);
			g.view.SetWidget("Background", bgSize);
			g.GetComponent<RectTransform>().sizeDelta = bgSize;
			if (slotType == ConsumableSlotType.Ammunition)
			{
				// The blocker is placed over the ammunition group in panel-parent coordinates, at
				// y 20.
				blocker.Rect.anchoredPosition = new Vector2(g.Rect.anchoredPosition.x + panel.Rect.anchoredPosition.x, 20);
			}
			ItemEquipment e = null;
			for (var k = 0; k < cCount; k++)
			{
				e = (ItemEquipment)g.AddChild(PSYItem.Equipment);
				e.view.index = slotIndex++;
				switch (slotType)
				{
					case ConsumableSlotType.Ammunition:
						e.tutorialID = 0;
						break;
					case ConsumableSlotType.Camouflages:
						// This index is the running slot index, so the tutorial ID is set only
						// when a camouflage slot is the first slot overall.
						if (e.view.index == 0)
						{
							e.tutorialID = 3;
						}
						break;
					default:
						break;
				}
				// Slots are centred on the group. With a step of 96, three slots sit at -96, 0 and
				// 96, and two sit at -48 and 48.
				if (cCount % 2 == 1)
				{
					e.transform.localPosition = new Vector3(-cCount / 2 * (slotSize + slotSpacing) + (slotSize + slotSpacing) * k, 0);
				}
				else
				{
					e.transform.localPosition = new Vector3(0 - (cCount / 2 - 0.5f) * (slotSize + slotSpacing) + (slotSize + slotSpacing) * k, 0);
				}
				e.GetComponent<RectTransform>().sizeDelta = new Vector2(slotSize, slotSize);
				items.Add(e);
			}
			counter++;
		}

		UpdateUI();
	}

	protected override void OnChildClick(PSYViewEventArgs e)
	{
		switch (e.item)
		{
			case PSYItem.Button:
				switch (e.index)
				{
					case 0://MM
						ARGUEManager.Layout(ARPage.MatchMaker);
						break;
				}
				break;
			case PSYItem.Equipment:
				// Deselects the previous slot before storing the new one. e.index is the running
				// slot index, so it also indexes items.
				if (currentItem > -1)
				{
					items[currentItem].view.Deselect();
				}
				currentItem = e.index;
				PSYGUI.Event(PSYEvent.EquipmentSlotSelected, e.index.ToParam());
				break;
		}
	}

	protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
	{
		if (cont.view == view && e == PSYAnimationEvent.Cease)
		{
			view.gameObject.SetActive(false);
		}
		else if (cont.view == btnBattle.view)
		{
			// While the battle button is enabled, Custom1 and Custom2 start each other in turn,
			// giving a continuous loop. Disabling the button stops the loop after the current
			// animation.
			if (btnBattle.view.isEnabled)
				switch (e)
				{
					case PSYAnimationEvent.Custom1:
						cont.view.PlayAnimation(PSYAnimationEvent.Custom2);
						break;
					case PSYAnimationEvent.Custom2:
						cont.view.PlayAnimation(PSYAnimationEvent.Custom1);
						break;
				}
		}
	}

	void UpdateButton()
	{
		// Only bought units count. If any of them has ammo, the battle button is enabled and
		// pulses.
		List<IUIItemBottom> lst = ARGUEStatic.Units.Cast<IUIItemBottom>().ToList();
		for (int i = lst.Count - 1; i >= 0; i--)
		{
			if (lst[i].Status != Status.Bought)
			{
				lst.RemoveAt(i);
			}
		}

		bool anyCanAmmo = false;
		for (int i = 0; i < lst.Count; i++)
		{
			if (lst[i] is IUIUnit && ((IUIUnit)lst[i]).HasAmmo)
			{
				anyCanAmmo = true;
			}
		}

		// When there is no current unit, the blocker is left as it is.
		if (ARGUEStatic.CurrentUnit != null)
			if (ARGUEStatic.CurrentUnit.HasAmmo)
			{
				blocker.view.Close(false);
			}
			else
			{
				blocker.view.Open(false);
			}

		if (anyCanAmmo)
		{
			btnBattle.view.Enable(false);
			btnBattle.view.PlayAnimation(PSYAnimationEvent.Custom1);
		}
		else
		{
			btnBattle.view.StopCyclicAnimations();
			btnBattle.view.Disable(false);
		}
	}

	public override void PSYEventHandler(PSYEvent e, PSYParams param)
	{
		switch (e)
		{
			case PSYEvent.ConsumableBought:
			case PSYEvent.ConsumableDeath:
				UpdateButton();
				UpdateUI();
				break;
			case PSYEvent.Page:
				switch (param.Get<ARPage>(0))
				{
					case ARPage.Hangar:
						view.Enable();
						view.PlayAnimation(PSYAnimationEvent.Actuate);
						UpdateUI();
						UpdateButton();
						break;
					case ARPage.Upgrades:
					case ARPage.Shop:
					case ARPage.Crew:
						view.PlayAnimation(PSYAnimationEvent.Cease);
						break;
					case ARPage.Tree:
					case ARPage.Settings:
					case ARPage.MatchMaker:
					case ARPage.Tasks:
					case ARPage.Donation:
					case ARPage.Stat:
					case ARPage.DailyBonus:
					case ARPage.MonthBonus:
					case ARPage.Chat:
					case ARPage.OurGames:
					case ARPage.Ranks:
					case ARPage.Map:
					case ARPage.Recovery:
						view.Disable();
						break;
					case ARPage.Social:
						break;
				}
				// After every Page event the blocker is visible only on the Hangar page, including
				// for Social, which leaves the window itself unchanged.
				if (param.Get<ARPage>(0) != ARPage.Hangar)
				{
					blocker.view.Disable();
				}
				else
				{
					blocker.view.Enable();
				}
				break;
			case PSYEvent.UnitHangarSelected:
				UpdateButton();
				UpdateUI();
				break;
		}

	}

	private void UpdateUI()
	{

		List<IUIConsumable> content = new List<IUIConsumable>();
		for (int i = 0; i < items.Count; i++)
		{
			// Slot i is matched to a unit consumable through the common-number lookup, in items
			// order.
			content.Add(GetForSlot(i));
		}
		for (int i = 0; i < content.Count; i++)
		{
			items[i].Setup(content[i].ToParam());
		}
	}

	/// <summary>
	/// Returns the first unit consumable whose SlotID equals the ID for this common number, or null
	/// when none matches.
	/// </summary>
	private IUIConsumable GetForSlot(int slot)
	{
		for (int i = 0; i < ARGUEStatic.UnitConsumables.Length; i++)
		{
			if (ARGUEStatic.UnitConsumables[i].SlotID == StaticContainer.MainData.GetSlotIDByCommonNumber(slot))
			{
				return ARGUEStatic.UnitConsumables[i];
			}
		}
		return null;
	}
}
