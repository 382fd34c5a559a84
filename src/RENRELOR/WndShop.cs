/*
 * Drives a shop window whose tabs follow ARGUEStatic.ConsumableTypes: each tab shows a centred row
 * of slots, a toggle, info panels and, on the camouflage tab, three camouflage-type slots.
 * TabClicked handles each tab change: it records the previous and current tab, shows the right
 * panels and toggle, rebuilds the row through UpdateUI, syncs the toggle with autobuy and raises
 * ShopTab. Global events do the rest: a bottom-item click picks a slot and raises ShopSlotForced,
 * and a purchase or death refills the slots. currentTab indexes ConsumableTypes throughout, and
 * Init sets it through TabClicked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRELOR
{
  public class WndShop : ARController
  {
    public PanelTitle title;
    public ARController slotsParent;
    public ARController slotsCamParent;
    public ARController toggle;
    public PanelModuleInfo moduleInfo;
    public PanelParameters parameters;

    private int groupsCount;

    /// <summary>
    /// This is an index into ConsumableTypes for the shown tab; it is -1 until the first
    /// TabClicked.
    /// </summary>
    private int currentTab = -1;

    /// <summary>
    /// This holds the tab shown before the last change; -1 means the shop has just opened, which
    /// BottomItemClicked and the ShopTab event both test.
    /// </summary>
    private int prevTab = -1;

    private int currentSlot = -1;

    private List<ItemEquipment> slots;
    private List<ItemEquipment> slotsCam;

    private List<IUIConsumable> currentUnitConsumablesOfCurrentType = new List<IUIConsumable>();

    /// <summary>
    /// The delay in seconds before slots slide in on the very first build of the row.
    /// </summary>
    public float globalDelaySlot = 1.5f;

    /// <summary>
    /// Set by a user tab click and consumed by the next BottomItemClicked, which then prefers the
    /// first empty slot.
    /// </summary>
    private bool tabChanged;

    protected override void Init()
    {
      moduleInfo.EnableEvents();
      parameters.EnableEvents();

      // Places the shop directly below the bottom panel in sibling order.
      transform.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.PanelBot) - 1);
      groupsCount = ARGUEStatic.ConsumableTypes.Count;

      int slotIndex = 0;

      // The last matching type wins; with no match, the first tab is used.
      for (int i = 0; i < ARGUEStatic.ConsumableTypes.Count; i++)
        if (ARGUEStatic.ConsumableTypes[i] == ARGUEStatic.CurrentSlotType)
          slotIndex = i;

      title.Set(PSYParams.New("Shop", slotIndex, ARGUEStatic.ConsumableTypes.Select(x => x.ToString()).ToList()));

      ItemEquipment item = null;
      int w = 86;
      int p = 14;

      slotsCam = new List<ItemEquipment>();
      // The three camouflage-type slots get indexes -3, -2 and -1, so OnChildClick can tell them
      // from normal slots and map them back to 0 to 2 by adding 3.
      for (int i = 0; i < 3; i++)
      {
        item = (ItemEquipment) slotsCamParent.AddChild(PSYItem.Equipment);
        item.view.puppet = false;

        item.view.isEnabledSet = false;
        item.view.GetSet(PSYAnimationEvent.Enable).enabled = true;
        item.view.GetSet(PSYAnimationEvent.Disable).enabled = true;

        slotsCam.Add(item);
        item.view.index = -3 + i;

        item.GetComponent<CanvasGroup>().alpha = 0;
        // With a step of 100 (86 wide plus a 14 gap), they sit at x = -100, 0 and 100.
        item.transform.localPosition = new Vector3((w + p) * (-1 + i) + 0, 0, 0);

        item.view.Open(false);

        item.transform.gameObject.SetActive(false);
        // The last entry of the Select animation set is dropped, as UpdateUI also does for normal
        // slots.
        item.view.GetSet(PSYAnimationEvent.Select).items.RemoveAt(item.view.GetSet(PSYAnimationEvent.Select).items.Count - 1);

        item.view.SetAnimationDelay(PSYAnimationEvent.Enable, 0);
        item.view.SetAnimationIBDDelay(PSYAnimationEvent.Enable, 0.0f);
      }

      TabClicked(slotIndex);
    }

    private bool isPreview = false;

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
      switch (e)
      {
        case PSYEvent.BackNavigation:
          EnableEvents(false);
          break;
        case PSYEvent.UnitHangarSelected:
        {
          bool isAutobuy;
          
          ConsumableSlotType tabType = ARGUEStatic.ConsumableTypes[currentTab];

          // Only the consumable, provision and ammunition tabs react to a hangar unit change. The
          // toggle snaps to the new unit's autobuy flag with zero animation time, and
          // OnViewAnimationCompleted then restores 0.2 seconds.
          if (tabType != ConsumableSlotType.Consumables &&
              tabType != ConsumableSlotType.Provisions &&
              tabType != ConsumableSlotType.Ammunition)
            break;

          if (ARGUEStatic.CurrentUnit.GetAutoBuy(tabType, out isAutobuy) && isAutobuy)
          {
            if (!toggle.view.isSelected)
            {
              toggle.view.SetAnimationTime(PSYAnimationEvent.Select, 0);
              toggle.view.Select(false);
            }
          }
          else
          {
            if (toggle.view.isSelected)
            {
              toggle.view.SetAnimationTime(PSYAnimationEvent.Deselect, 0);
              toggle.view.Deselect(false);
            }
          }

          break;
        }
        case PSYEvent.BottomItemClicked:
        {
          // Ammunition has no slot row, so no slot is picked for it.
          if(ARGUEStatic.CurrentSlotType == ConsumableSlotType.Ammunition)
            break;
          
          if (ARGUEStatic.CurrentSlotType == ConsumableSlotType.Camouflages)
          {
            AdaptiveCamouflageUpdate();
          }

          // While preview is on, module info is not reopened.
          if (!isPreview)
            moduleInfo.view.Open(false);

          int autoindex = 0;

          int nextEmptyLocal = -1;

          // nextEmptyLocal becomes the first slot in the current group with no consumable, or
          // stays -1 when every slot is filled.
          for (int i = 0; i < ARGUEStatic.CurrentSlotGroupSlotsCount; i++)
          {
            int commonNumber = ARGUEStatic.CurrentSlotGroupStartIndex + i;

            if (ARGUEStatic.GetSlotConsumable(StaticContainer.MainData.GetSlotIDByCommonNumber(commonNumber)) == null)
            {
              nextEmptyLocal = i;
              break;
            }
          }

          // ccb takes the pending tab-change flag and clears it, so only the first click after a
          // tab change counts as one.
          bool ccb = tabChanged;
          tabChanged = false;

          // Slots are chosen in this order: the slot holding the unit's consumable; on a fresh
          // shop, the current slot index; with no empty slot, slot 0, but only right after a tab
          // change; otherwise the first empty slot, when the tab just changed or the current slot
          // is filled; else none. For example, with group start 6, slots 0 and 1 filled, a tab
          // just changed and prevTab set, autoindex is 2 and ShopSlotForced carries 8.
          if (ARGUEStatic.CurrentUnitConsumable != null)
          {
            // The offset of the consumable's slot ID from the slot ID of its group's first slot.
            autoindex = ARGUEStatic.CurrentUnitConsumable.SlotID - StaticContainer.MainData.GetSlotIDByCommonNumber(ARGUEStatic.ConsumablesSlotGroupStartIndex[ARGUEStatic.CurrentSlotTypeGroupIndex]);
            PSYDebug.Log(PSYDebug.Source.Temp, "SLOTPICK Exists {0}", autoindex);
          }
          else if (prevTab == -1 && currentSlot == -1)
          {
            autoindex = ARGUEStatic.CurrentSlotIndex - ARGUEStatic.CurrentSlotGroupStartIndex;
            PSYDebug.Log(PSYDebug.Source.Temp, "SLOTPICK ShopOpened {0}", autoindex);
          }
          else if (nextEmptyLocal == -1)
          {
            PSYDebug.Log(PSYDebug.Source.Temp, "SLOTPICK NoEmpty {0}", ccb);

            if (!ccb)
              break;

            autoindex = 0;
            ccb = false;
          }
          else if (ccb || ARGUEStatic.GetCurrentSlotConsumable != null)
          {
            autoindex = nextEmptyLocal;

            PSYDebug.Log(PSYDebug.Source.Temp, (ccb ? "SLOTPICK TabChanged" : "SLOTPICK FirstEmpty NotEmptyBefore") + " {0}", autoindex);

            if (ccb)
              ccb = false;
          }
          else
          {
            PSYDebug.Log(PSYDebug.Source.Temp, "SLOTPICK Skip");
            break;
          }

          currentSlot = autoindex;

          if (slots.Count > 0)
          {
            slots[autoindex].view.Select(false);
          }

          // The event carries the common slot number, which is the group start plus the local
          // index.
          PSYGUI.Event(PSYEvent.ShopSlotForced, PSYParams.New(ARGUEStatic.CurrentSlotGroupStartIndex + autoindex ));
          
          break;
        }
        case PSYEvent.BottomItemForced:
        {
          if (ARGUEStatic.CurrentSlotType == ConsumableSlotType.Camouflages)
          {
            AdaptiveCamouflageUpdate();
          }
          break;
        }
        case PSYEvent.ConsumableBought:
        case PSYEvent.ConsumableDeath:
        {
          if (ARGUEStatic.CurrentSlotType == ConsumableSlotType.Ammunition)
          {

          }
          else
          {
            // Each slot is matched by slot ID against the unit's consumables of the current type
            // and gets the first match, or an empty setup when none fits.
            for (int i = 0; i < slots.Count; i++)
            {
              var isFound = false;
              for (int j = 0; j < ARGUEStatic.UnitConsumables.Length; j++)
              {
                IUIConsumable item = ARGUEStatic.UnitConsumables[j];
                Status status = ARGUEStatic.CurrentUnit.GetConsumableStatus(item.ID);

                if (item.SlotType == ARGUEStatic.CurrentSlotType)
                {
                  if (item.SlotID == StaticContainer.MainData.GetSlotIDByCommonNumber(ARGUEStatic.CurrentSlotGroupStartIndex + i))
                  {
                    // && binds tighter than ||, so a Bought item matches for any type, while
                    // Installed matches only camouflages and decals.
                    if ((item.SlotType == ConsumableSlotType.Camouflages || item.SlotType == ConsumableSlotType.Decals) && status == Status.Installed || status == Status.Bought)
                    {
                      slots[i].Setup(item.ToParam());
                      isFound = true;
                      break;
                    }
                  }
                }
              }

              if (!isFound)
              {
                slots[i].Setup(PSYParams.Empty);
              }
            }
          }

          break;
        }
      }
    }

    protected override void OnChildClick(PSYViewEventArgs e)
    {
      switch (e.item)
      {
        case PSYItem.Button:
        {
          switch (e.index)
          {
            case 100:
              moduleInfo.view.Close(false);
              break;
          }
          break;
        }
        case PSYItem.Equipment:
        {
          // Negative indexes come from the camouflage-type slots set up in Init; adding 3 turns -3
          // to -1 into 0 to 2.
          if (e.index < 0)
          {
            PSYGUI.Event(PSYEvent.CamouflageType, (e.index + 3).ToParam());

            break;
          }

          // Normal slots report their local index, and the event adds the group's first common
          // number.
          currentSlot = e.index;

          PSYGUI.Event(PSYEvent.ShopSlotClicked, (ARGUEStatic.ConsumablesSlotGroupStartIndex[ARGUEStatic.CurrentSlotTypeGroupIndex] + e.index).ToParam());
          break;
        }

        case PSYItem.Tab:
        {
          // A click on the tab already shown is ignored once a tab exists. Otherwise tabChanged is
          // set before TabClicked, so the next bottom-item click applies the tab-change rule.
          if (ARGUEStatic.CurrentSlotType == ARGUEStatic.ConsumableTypes[e.index] && currentTab != -1)
            return;

          tabChanged = true;
          TabClicked(e.index);
          break;
        }
      }
    }

    protected override void OnChildSelect(PSYViewEventArgs e, bool selected)
    {
      if (e.item == PSYItem.Toggle)
        PSYDebug.Log(PSYDebug.Source.Temp, "TOGGLE CLICK; программный клик {0}", ARGUEStatic.CurrentSlotType != ARGUEStatic.ConsumableTypes[currentTab]);

      // The toggle only counts when the current slot type equals the shown tab's type. For
      // camouflages and decals it is a preview switch that hides module info, its items and the
      // title. For other types it writes the unit's autobuy flag.
      if (e.item == PSYItem.Toggle && ARGUEStatic.CurrentSlotType == ARGUEStatic.ConsumableTypes[currentTab])
      {
        isPreview = selected;

        switch (ARGUEStatic.CurrentSlotType)
        {
          case ConsumableSlotType.Camouflages:
          case ConsumableSlotType.Decals:
          {
            PSYGUI.Event(PSYEvent.Preview, isPreview.ToParam());

            moduleInfo.view.PlayAnimation(isPreview ? PSYAnimationEvent.Close : PSYAnimationEvent.Open);
            moduleInfo.itemsParent.view.PlayAnimation(isPreview ? PSYAnimationEvent.Close : PSYAnimationEvent.Open);

            title.view.PlayAnimation(isPreview ? PSYAnimationEvent.Close : PSYAnimationEvent.Open);

            break;
          }

          default:
            ARGUEStatic.CurrentUnit.SetAutoBuy(ARGUEStatic.CurrentSlotType, isPreview);
            break;
        }
      }
    }

    protected override void OnViewClose()
    {
      toggle.view.Close(false);
      parameters.view.Close(false);
      moduleInfo.view.Close(false);
    }

    private void AdaptiveCamouflageUpdate(bool tab = false)
    {
      // This reads currentTab, so TabClicked updates that field before calling here.
      ConsumableSlotType slotType = ARGUEStatic.ConsumableTypes[currentTab];

      switch (slotType)
      {
        case ConsumableSlotType.Camouflages:
        {
          slotsCamParent.view.Enable(false);
        }
          break;
        default:
        {
          for (int i = 0; i < slotsCam.Count; i++)
            slotsCam[i].view.Disable(false);

          slotsCamParent.view.Disable(false);
        }
          break;
      }

      // TabClicked passes tab = true, so only the camouflage row is shown or hidden.
      if (tab)
        return;

      // Items with camouflage types fill the three slots with preview sprites 0 to 2 and then
      // click the first slot.
      if (ARGUEStatic.CurrentTemplateConsumable.HasCamoTypes)
      {
        for (int i = 0; i < slotsCam.Count; i++)
        {
          slotsCam[i].view.Enable(false);
          slotsCam[i].Setup(PSYParams.New(ARGUEStatic.CurrentTemplateConsumable.GetSpritePreview(i)));
        }

        slotsCam[0].view.Click();
      }
      else
      {
        for (int i = 0; i < slotsCam.Count; i++)
          slotsCam[i].view.Disable(false);
      }
    }

    private void ShowToggle(bool show, string text = "")
    {
      if (show)
      {
        // An unopened toggle is opened and an opened one is enabled; hiding applies only to an
        // opened toggle.
        if (!toggle.view.isOpened)
          toggle.view.Open(false);
        else
          toggle.view.Enable(false);
      }
      else
      {
        if (toggle.view.isOpened)
          toggle.view.Disable(false);
      }

      // An empty text keeps the previous label.
      if (text != string.Empty)
        toggle.view.SetWidget("Text", text);
    }

    private void TabClicked(int index)
    {
      bool forceBuy = false;

      currentUnitConsumablesOfCurrentType = ARGUEStatic.UnitConsumables.Where(x => x.SlotType == ARGUEStatic.ConsumableTypes[index]).ToList();

      // prevTab must take the old value before currentTab changes, because BottomItemClicked and
      // ShopTab read it.
      prevTab = currentTab;
      currentTab = index;

      AdaptiveCamouflageUpdate(tab: true);

      bool isAutobuy;
      // exists tells whether the unit has an autobuy entry for the type. It decides whether the
      // toggle shows on equipment, ammunition, consumable and provision tabs, while decals and
      // camouflages always show a deselected preview toggle.
      bool exists = ARGUEStatic.CurrentUnit.GetAutoBuy(ARGUEStatic.ConsumableTypes[index], out isAutobuy);

      switch (ARGUEStatic.ConsumableTypes[index])
      {
        case ConsumableSlotType.Decals:
        case ConsumableSlotType.Camouflages:
        {
          toggle.view.Deselect(false);
          ShowToggle(true, "UI_Preview");
          moduleInfo.view.Open(false);
          parameters.view.Open(false);
          slotsParent.view.Close(false);
          break;
        }
        case ConsumableSlotType.Equipment:
        {
          ShowToggle(exists);
          moduleInfo.view.Open(false);
          parameters.view.Open(false);
          slotsParent.view.Open(false);
          break;
        }
        case ConsumableSlotType.Ammunition:
        {
          ShowToggle(exists, "UI_AutoReplenish");
          moduleInfo.view.Close(false);
          parameters.view.Close(false);
          slotsParent.view.Close(false);
          break;
        }
        case ConsumableSlotType.Consumables:
        {
          ShowToggle(exists, "UI_AutoReplenish");
          moduleInfo.view.Open(false);
          parameters.view.Open(false);
          slotsParent.view.Open(false);
          break;
        }
        case ConsumableSlotType.Provisions:
        {
          ShowToggle(exists, "UI_AutoReplenish");
          moduleInfo.view.Open(false);
          parameters.view.Open(false);
          slotsParent.view.Open(false);
          break;
        }
      }

      UpdateUI();

      // The same snap to the autobuy flag as on UnitHangarSelected.
      if (ARGUEStatic.ConsumableTypes[index] == ConsumableSlotType.Consumables ||
          ARGUEStatic.ConsumableTypes[index] == ConsumableSlotType.Provisions ||
          ARGUEStatic.ConsumableTypes[index] == ConsumableSlotType.Ammunition)
      {
        if (ARGUEStatic.CurrentUnit.GetAutoBuy(ARGUEStatic.ConsumableTypes[index], out isAutobuy) && isAutobuy)
        {
          if (!toggle.view.isSelected)
          {
            toggle.view.SetAnimationTime(PSYAnimationEvent.Select, 0);
            toggle.view.Select(false);
          }
        }
        else
        {
          if (toggle.view.isSelected)
          {
            toggle.view.SetAnimationTime(PSYAnimationEvent.Deselect, 0);
            toggle.view.Deselect(false);
          }
        }
      }


      // The flag is true only for the first tab since the shop opened.
      PSYGUI.Event(PSYEvent.ShopTab, PSYParams.New(ARGUEStatic.ConsumableTypes[index], prevTab == -1));
    }

    protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
    {
      if (toggle == cont)
      {
        if (e == PSYAnimationEvent.Select || e == PSYAnimationEvent.Deselect)
        {
          // Restores normal toggle durations after a zero-time snap in TabClicked or
          // UnitHangarSelected.
          toggle.view.SetAnimationTime(PSYAnimationEvent.Select, 0.2f);
          toggle.view.SetAnimationTime(PSYAnimationEvent.Deselect, 0.2f);
        }
      }
    }

    private void UpdateUI()
    {
      ItemEquipment item = null;
      int w = 86;
      int p = 14;

      // first is true only when the row has never been built; wasZero is true when the previous
      // tab had no slots.
      bool first = false;

      if (slots == null)
      {
        first = true;
        slots = new List<ItemEquipment>();
      }

      bool wasZero = !first && slots.Count == 0;

      // Ammunition, decals and camouflages have no slot row, so their count is forced to 0.
      int count = StaticContainer.MainData.GetSlotsCount(ARGUEStatic.ConsumableTypes[currentTab]);

      if (ARGUEStatic.ConsumableTypes[currentTab] == ConsumableSlotType.Ammunition ||
          ARGUEStatic.ConsumableTypes[currentTab] == ConsumableSlotType.Decals ||
          ARGUEStatic.ConsumableTypes[currentTab] == ConsumableSlotType.Camouflages)
        count = 0;

      if (!first)
      {
        for (int i = 0; i < slots.Count; i++)
        {
          slots[i].view.SetAnimationDelay(PSYAnimationEvent.Custom1, 0.0f);
        }
      }

      if (count > slots.Count)
      {
        for (int i = 0; i < slots.Count; i++)
        {
          // The layout is centred with a step of 100: x = 100 * (i - count / 2), plus 50 when
          // count is even. So count 3 gives -100, 0 and 100, and count 4 gives -150, -50, 50 and
          // 150.
          slots[i].view.SetAnimationValue(PSYAnimationEvent.Custom1, PSYAnimation.Type.Move, new Vector3((count % 2 != 0 ? 0 : (w + p) / 2) + (w + p) * (-count / 2 + i), 0, 0));
          slots[i].view.PlayAnimation(PSYAnimationEvent.Custom1);
        }
      }
      else if (count < slots.Count)
      {
        // Shrinking removes c slots from the end, each killed with a move of 50 * c; for example,
        // going from 4 to 2 moves each by 100. The remaining slots then recentre.
        for (int i = 0, c = slots.Count - count; i < c; i++)
        {
          slots[slots.Count - 1].view.SetAnimationDelay(PSYAnimationEvent.Kill, 0);
          slots[slots.Count - 1].view.SetAnimationValue(PSYAnimationEvent.Kill, PSYAnimation.Type.Move, new Vector4((w + p) / 2 * c, 0, 0, 0));
          slots[slots.Count - 1].view.Kill();
          slots.RemoveAt(slots.Count - 1);
        }

        for (int i = 0; i < slots.Count; i++)
        {
          slots[i].view.SetAnimationValue(PSYAnimationEvent.Custom1, PSYAnimation.Type.Move, new Vector3((count % 2 != 0 ? 0 : (w + p) / 2) + (w + p) * (-count / 2 + i), 0, 0));
          slots[i].view.PlayAnimation(PSYAnimationEvent.Custom1);
        }
      }

      for (int i = slots.Count; i < count; i++)
      {
        item = (ItemEquipment) slotsParent.AddChild(PSYItem.Equipment);
        slots.Add(item);

        item.view.index = i;
        item.GetComponent<CanvasGroup>().alpha = 0;

        Vector3 posa = new Vector3((w + p) * (-count / 2 + i) + (count % 2 != 0 ? 0 : (w + p) / 2), 0, 0);
        // New slots start 50 to the right of their place and slide in. The delay is
        // globalDelaySlot on the first build, 0.3 seconds when the row was empty before, and none
        // otherwise.
        item.view.SetAnimationDelay(PSYAnimationEvent.Custom1, first ? globalDelaySlot : wasZero ? 0.3f : 0.0f);
        item.transform.localPosition = posa + new Vector3((w + p) / 2, 0, 0);
        item.view.SetAnimationValue(PSYAnimationEvent.Custom1, PSYAnimation.Type.Move, posa);
        item.view.PlayAnimation(PSYAnimationEvent.Custom1);

        item.view.GetSet(PSYAnimationEvent.Select).items.RemoveAt(item.view.GetSet(PSYAnimationEvent.Select).items.Count - 1);
      }

      // Each slot is filled with the first unit consumable whose slot ID matches the group start
      // plus the slot index.
      for (int i = 0; i < slots.Count; i++)
      {
        slots[i].Setup(ARGUEStatic.UnitConsumables.FirstOrDefault(x => x.SlotID == StaticContainer.MainData.GetSlotIDByCommonNumber(ARGUEStatic.ConsumablesSlotGroupStartIndex[currentTab] + i)).ToParam());
      }
    }
  }
}
