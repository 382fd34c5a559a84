/*
 * Hangar window for buying and selling the current unit's two ammunition types, with one slider
 * each. UpdateUI binds the first two matching ammunition entries to slider1 and slider2 and fills
 * in their damage ranges and images. Each slider change recomputes the buy/sell button, and button
 * clicks and holds nudge a slider or send a purchase for the difference between the slider and the
 * current amount. Bought-consumable events refresh the affected entry, and selecting another
 * hangar unit rebuilds everything.
 */
using RENRELOR;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WndAmmunition : ARController
{
    public ARController main;
    public ARController info;
    public ARController button1;
    public ARController button2;
    public ARController left1;
    public ARController left2;
    public ARController slider1C;
    public ARController slider2C;
    public Slider slider1;
    public Slider slider2;
    public Text value1;
    public Text value2;

    /// <summary>
    /// Index 0 belongs to slider1, button1 and left1, and index 1 to slider2, button2 and left2;
    /// the methods here read both entries, so the list must hold at least two.
    /// </summary>
    List<IUIConsumable> ammo = new List<IUIConsumable>();
    /// <summary>
    /// Rows created by SetParameters; they are killed and cleared on its next call.
    /// </summary>
    List<ARController> infoItems = new List<ARController>();
    
    [SoundMixerSelector(SoundMixer.UI)]
    public int soundBuy = -1;
    [SoundMixerSelector(SoundMixer.UI)]
    public int soundSell = -1;

    protected override void Init()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        // An entry passes for every unit when its Units list is empty, and otherwise only if that
        // list contains the current unit's ID.
        ammo = ARGUEStatic.Consumables.Where(x => x.SlotType == ConsumableSlotType.Ammunition).ToList();
        ammo = ammo.Where(x => x.Units.Count == 0 || x.Units.Contains(ARGUEStatic.CurrentUnit.ID)).ToList();
        List<int> ids = ammo.Select(x => x.ID).ToList();
        // Swaps each catalogue entry for the unit's own consumable with the same ID, so Amount
        // reflects what the unit holds while the catalogue order is kept.
        for (int i = 0; i < ARGUEStatic.UnitConsumables.Length; i++)
        {
            if (ids.Contains(ARGUEStatic.UnitConsumables[i].ID))
            {
                ammo[ids.IndexOf(ARGUEStatic.UnitConsumables[i].ID)] = ARGUEStatic.UnitConsumables[i];
            }
        }

        slider1.minValue = ammo[0].Amount.Min;
        slider2.minValue = ammo[1].Amount.Min;

        // Slider maxima come from the unit's consumable limits for keys 8 and 9, and the minima
        // from each entry's Amount.Min.
        slider1.maxValue = ARGUEStatic.CurrentUnit.GetConsumableLimit(8);
        slider2.maxValue = ARGUEStatic.CurrentUnit.GetConsumableLimit(9);

        slider1.value = ammo[0].Amount.Current;
        slider2.value = ammo[1].Amount.Current;

        // Refreshes the labels and buy/sell buttons for the starting values.
        Slider1Change();
        Slider2Change();

        Clamper d1 = ammo[0].GetRealDamage((IUnitHangar)ARGUEStatic.CurrentUnit);
        Clamper d2 = ammo[1].GetRealDamage((IUnitHangar)ARGUEStatic.CurrentUnit);
        // The damage range shows at most one decimal: 120 and 187.46 give "120 - 187.5".
        left1.view.SetWidget("Value", string.Format("{0:0.#}", d1.Min) + " - " + string.Format("{0:0.#}", d1.Max));
        left2.view.SetWidget("Value", string.Format("{0:0.#}", d2.Min) + " - " + string.Format("{0:0.#}", d2.Max));

        left1.view.SetWidget("Image", ammo[0].Sprite);
        left2.view.SetWidget("Image", ammo[1].Sprite);
    }

    public void Slider1Change()
    {
        // The slider value is rounded before comparison, so 12.6 counts as 13. A value equal to
        // the current amount disables the button; a higher value means buy and a lower one means
        // sell.
        int val = Mathf.RoundToInt(slider1.value);
        value1.text = val.ToString();
        if (val == ammo[0].Amount.Current)
        {
            button1.view.Disable();
        }
        else
        {
            button1.view.SetWidget("Text", val > ammo[0].Amount.Current ? "UI_Buy" : "UI_Sell");
            button1.view.Enable();
        }
        // Picks sound 12 when not selling and 20 when selling.
        button1.sound = val >= ammo[0].Amount.Current ? 12 : 20;
        // Cost is the per-unit price times the distance from the current amount, with CurrentPrice
        // for buying and SellPrice for selling: current 10, slider 13 and price 5 give 15.
        float valP = (val >= ammo[0].Amount.Current ? ammo[0].CurrentPrice.Amount : ammo[0].SellPrice.Amount) * Mathf.Abs(val - ammo[0].Amount.Current);
        PSYDebug.Log(PSYDebug.Source.Temp, "val {0}", val);
        PSYDebug.Log(PSYDebug.Source.Temp, "ammo[0].Amount.Current {0}", ammo[0].Amount.Current);
        // An enabled button with zero cost shows UI_Free for a buy or UI_NoProfit for a sell,
        // hides the currency icon and moves the label to x 0; otherwise the formatted amount sits
        // at x -32 beside the currency icon.
        button1.view.SetWidget("Value", button1.view.isEnabled && valP == 0 ? (val > ammo[0].Amount.Current ? "UI_Free" : "UI_NoProfit") : PSYTools.CurrencyFormat(valP, false));
        button1.view.SetWidget("Icon", button1.view.isEnabled && valP == 0 ? ARGUETools.EmptySprite : ARGUETools.LoadSprite("Money", "Money_" + (val >= ammo[0].Amount.Current ? ammo[0].CurrentPrice : ammo[0].SellPrice).Type));
        button1.view.GetWidget("Value").SetXPos(button1.view.isEnabled && valP == 0 ? 0 : -32);

        // Plays the slider's sound on each change when one is set; -1 skips it.
        if (slider1C.sound != -1)
            PSYGUI.Event(PSYEvent.SoundRequestUI, slider1C.sound.ToParam());
    }

    public void Slider2Change()
    {
        int val = Mathf.RoundToInt(slider2.value);
        value2.text = val.ToString();
        if (val == ammo[1].Amount.Current)
        {
            button2.view.Disable();
        }
        else
        {
            button2.view.SetWidget("Text", val > ammo[1].Amount.Current ? "UI_Buy" : "UI_Sell");
            button2.view.Enable();
        }
        button2.sound = val >= ammo[1].Amount.Current ? 12 : 20;
        float valP = (val >= ammo[1].Amount.Current ? ammo[1].CurrentPrice : ammo[1].SellPrice).Amount * Mathf.Abs(val - ammo[1].Amount.Current);
        button2.view.SetWidget("Value", button2.view.isEnabled && valP == 0 ? (val > ammo[1].Amount.Current ? "UI_Free" : "UI_NoProfit") : PSYTools.CurrencyFormat(valP, false));
        button2.view.SetWidget("Icon", button2.view.isEnabled && valP == 0 ? ARGUETools.EmptySprite : ARGUETools.LoadSprite("Money", "Money_" + (val >= ammo[1].Amount.Current ? ammo[1].CurrentPrice : ammo[1].SellPrice).Type));
        button2.view.GetWidget("Value").SetXPos(button2.view.isEnabled && valP == 0 ? 0 : -32);

        if (slider2C.sound != -1)
            PSYGUI.Event(PSYEvent.SoundRequestUI, slider2C.sound.ToParam());
    }

    protected override void OnChildMouseDown(PSYViewEventArgs e)
    {
        PSYItem item = e.item;
        if (item != PSYItem.Button)
            return;
        int index = e.index;
        switch (index)
        {
            case 0:
                // Buttons 0 to 3 step slider1 or slider2 down or up by one.
                slider1.value--;
                break;
            case 1:
                slider1.value++;
                break;
            case 2:
                slider2.value--;
                break;
            case 3:
                slider2.value++;
                break;
            case 4:
                // The amount is signed: slider 7 against 10 held sends -3, a sale that plays
                // soundSell, and zero also plays soundSell. The slot ID comes from the start index
                // of the current slot group, plus one for the second entry.
                int amount = Mathf.RoundToInt(slider1.value) - (int)ammo[0].Amount.Current;
                PSYGUI.Event(PSYEvent.BuyConsumable, PSYParams.New(ammo[0].ID, ConsumableSlotType.Ammunition, RENRELOR.StaticContainer.MainData.GetSlotIDByCommonNumber(ARGUEStatic.ConsumablesSlotGroupStartIndex[ARGUEStatic.CurrentSlotTypeGroupIndex]), amount));
                int clickSound = amount <= 0 ? soundSell : soundBuy;
                ARGUETools.PlaySound(clickSound);
                break;
            case 5:
                int amount1 = Mathf.RoundToInt(slider2.value) - (int)ammo[1].Amount.Current;
                PSYGUI.Event(PSYEvent.BuyConsumable, PSYParams.New(ammo[1].ID, ConsumableSlotType.Ammunition, RENRELOR.StaticContainer.MainData.GetSlotIDByCommonNumber(ARGUEStatic.ConsumablesSlotGroupStartIndex[ARGUEStatic.CurrentSlotTypeGroupIndex] + 1), amount1));
                int clickSound1 = amount1 <= 0 ? soundSell : soundBuy;
                ARGUETools.PlaySound(clickSound1);
                break;
            case 6:
                break;
            case 7:
                break;
            // Button 10 leaves the info panel and shows the main panel again.
            case 10:
                info.view.Disable();
                main.view.Enable();
                break;
        }
    }

    /// <summary>
    /// Hides the main panel and fills the info panel. The parameter rows come from the catalogue
    /// entry with the same ID, and First throws if no such entry exists.
    /// </summary>
    void ShowInfo(IUIConsumable ammo)
    {
        main.view.Disable();
        info.view.SetWidget("Name1", ammo.Name);
        info.view.SetWidget("Name2", ammo.Description);
        info.view.SetWidget("Image", ammo.Sprite);
        SetParameters(ARGUEStatic.Consumables.Where(x => x.ID == ammo.ID).First().UIParameters);
        info.view.Enable();
    }

    public override void PSYEventHandler(PSYEvent e, PSYParams param)
    {
        if (e == PSYEvent.ConsumableBought)
        {
            List<IUIConsumable> list = param.Get<List<IUIConsumable>>(0, null);
            for (int i = 0; i < list.Count; i++)
            {
                // Prefers the unit's installed instance so Amount matches what the unit now holds,
                // and falls back to the event's entry.
                IUIConsumable ia = ARGUEStatic.GetUnitConsumable(list[i].ID);
                if (ia == null)
                {
                    ia = list[i];
                }
                // Any ID other than the first entry's is written into the second slot.
                if (list[i].ID == ammo[0].ID)
                {
                    ammo[0] = ia;
                    Slider1Change();
                }
                else
                {
                    ammo[1] = ia;
                    Slider2Change();
                }
            }
        }
        else if (e == PSYEvent.UnitHangarSelected)
        {
            UpdateUI();
        }
    }

    protected override void OnChildMouseHold(PSYViewEventArgs e)
    {
        PSYItem item = e.item;
        if (item != PSYItem.Button)
            return;
        switch (e.index)
        {
            case 0:
                // Holding a step button moves the slider by that button's hold increment instead
                // of by one.
                slider1.value -= GetChild(PSYItem.Button, 0).view.hold.increment;
                break;
            case 1:
                slider1.value += GetChild(PSYItem.Button, 1).view.hold.increment;
                break;
            case 2:
                slider2.value -= GetChild(PSYItem.Button, 2).view.hold.increment;
                break;
            case 3:
                slider2.value += GetChild(PSYItem.Button, 3).view.hold.increment;
                break;
        }
    }

    protected void SetParameters(List<IUIParameter> list)
    {
        for (int i = 0; i < infoItems.Count; i++)
        {
            infoItems[i].view.Kill();
        }
        infoItems.Clear();
        if (list == null)
            {
            PSYDebug.Log(PSYDebug.Source.Temp, "AMMO INFO NULL");
            return;
        }
        PSYDebug.Log(PSYDebug.Source.Temp, "AMMO INFO {0}", list.Count);
        ARController am = null;
        for (int i = 0; i < list.Count; i++)
        {
            am = (ARController)info.AddChild(PSYItem.AmmoInfoLine);
            am.view.index = i;
            // Rows stack downward from y 40 in steps of 40: 40, 0, -40 and so on.
            am.SetPosition(new Vector3(84f, 40 - (40 * i), 0f));
            am.view.SetWidget("Text", "UI_Parameter_" + list[i].ParameterName);
            // A nonzero DeltaPercent takes precedence over DeltaValue. Either value is multiplied
            // by 100 and truncated, so percent 0.15 gives "+15%" and value -0.2 gives "-20" with
            // no percent sign.
            float val = list[i].DeltaPercent == 0 ? list[i].DeltaValue : list[i].DeltaPercent;
            infoItems.Add(am);
            am.view.SetWidget("Value", (val >= 0 ? "+" : string.Empty) + (int)(val * 100) + (list[i].DeltaPercent == 0 ? string.Empty : "%"));
            // Negative values are colored red, and zero or positive values green.
            am.view.SetWidget("Value", val < 0 ? new Color(1f, 0.13333334f, 0.043137256f, 1f) : new Color(0.35686275f, 0.8392157f, 0f, 1f));
        }
    }
}
