/*
 * Fills one bottom-bar card for a unit, a unit slot or a consumable, taking the content and slot
 * type from setup params. UpdateUI branches on slot type. Plain slots show a unit's class, level,
 * experience factor and red warning; decal and camouflage slots show remaining lifetime once
 * bought; other slots show a sell price or the current price. Shared widgets such as name, image,
 * gradients, discount, background, buy hints and the bought marker are then set from the content
 * type and consumable status. The one-second update handler refreshes the lifetime text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class ItemBottom : ARController
    {
        public ConsumableSlotType type;

        public IUIItemBottom content;
        private IUIConsumable bought;

        public Color normalLabelColor = Color.white;
        public Color normalFrameColor = Color.white;

        public Color premiumLabelColor = Color.white;
        public Color premiumFrameColor = Color.white;

        public Sprite circleGreen;
        public Sprite circleGreen2;
        private bool unitSelection;

        private RectTransform parentRect;

        public override void Set(PSYParams param)
        {
            // The card's parent must have a RectTransform; content, slot type and unitSelection
            // come from the params.
            parentRect = transform.parent.GetComponent<RectTransform>();
            content = param.Get<IUIItemBottom>(0, null, true);
            type = param.Get<ConsumableSlotType>(0, null, true);
            unitSelection = param.Bool;
            UpdateUI();
        }

        public void UpdateUI()
        {
            // Null content only hides the core widgets and skips everything else.
            if (content == null)
            {
                Clear();
                return;
            }

            bool isUnit = content is IUIUnit;
            IUIUnit unit = null;
            IUIUnitSlot slot = null;

            if (isUnit == true)
            {
                unit = (IUIUnit)content;
            }
            else if (content is IUIUnitSlot)
            {
                slot = (IUIUnitSlot)content;
            }

            // The price text starts at its default offset; bought timed consumables move it to
            // -10.
            view.GetWidget("PriceValue").SetPos(new Vector3(-60, 0f, 0f), false);

            switch (type)
            {
                case ConsumableSlotType.None:
                    {
                        EnableUpdate(false, false);
                        if (isUnit == true)
                        {
                            sound = 24;
                            view.SetWidget("Type", ARGUETools.LoadSprite("Common/Q2", "TankType_" + unit.UnitClass + (unit.IsPremium ? "_Premium" : string.Empty)), true);  
                            view.SetWidget("Level", PSYTools.GetRomanNumber(unit.Level), false);
                            view.SetWidget("ExpValue", "x" + unit.ExpaFactor, false);
                            // A destroyed unit, or one without ammo, gets the red overlay; the
                            // destroyed message takes priority.
                            UpdateRed(unit.IsDestroyed || !unit.HasAmmo, unit.IsDestroyed ? "UI_UnitDestroyed" : "UI_UnitHasNoAmmo");
                        }
                        else
                        {
                            sound = 25;
                        }
                    }
                    break;
                case ConsumableSlotType.Decals:
                case ConsumableSlotType.Camouflages:
                    {
                        sound = 19;
                        // Status comes from the currently selected unit, keyed by the content ID.
                        Status status = ARGUEStatic.CurrentUnit.GetConsumableStatus(content.ID);
                        switch (status)
                        {
                            case Status.Bought:
                            case Status.Installed:
                                {
                                    // Only this branch passes true to EnableUpdate; the Sec1
                                    // handler below reads bought, which is set on the next line.
                                    EnableUpdate(true, false);
                                    bought = (IUIConsumable)ARGUEStatic.CurrentUnit.GetBoughtConsumable(content.ID);
                                    view.SetWidget("PriceIcon", ARGUETools.LoadSprite("Common", "Empty"), false);
                                    if (bought == null)
                                    {
                                        PSYDebug.Error(PSYDebug.Source.Temp, "Consumable {0} has 'Installed' status, but IUIUnit.GetBoughtConsumable returns NULL", type.ToString() + " " + content.ID);
                                    }
                                    else
                                    {
                                        // Lifetimes above 86000000 show no text.
                                        view.SetWidget("PriceValue", bought.LifeTime <= 86000000 ? PSYTools.GetTimeString(bought.LifeTime, 3) : string.Empty, false);
                                        view.GetWidget("PriceValue").SetPos(new Vector3(-10, 0f, 0f), false);
                                    }
                                }
                                break;
                            default:
                                EnableUpdate(false, false);
                                UpdatePrice();
                                break;
                        }
                    }
                    break;                
                default:
                    {
                        sound = 19;
                        EnableUpdate(false, false);
                        Status nn = ARGUEStatic.CurrentUnit.GetConsumableStatus(content.ID);
                        if (nn == Status.Bought)
                        {
                            // The cast assumes consumable content for every slot type not listed
                            // above; a unit or a unit slot here throws InvalidCastException.
                            view.SetWidget("PriceIcon", ARGUETools.LoadSprite("Money", "Money_" + ((IUIConsumable)content).SellPrice.Type), false);
                            view.SetWidget("PriceValue", ARGUETools.CurrencyFormat(((IUIConsumable)content).SellPrice.Amount), false);
                        }
                        else
                        {
                            UpdatePrice();
                        }
                    }
                    break;
            }

            // The name shows only on None slots that hold something other than a unit slot.
            view.EnableWidget("Name", type == ConsumableSlotType.None && !(content is IUIUnitSlot));
            view.SetWidget("Name", content.Name, false);
            view.SetWidget("Image", content.Sprite, true);
            view.EnableWidget("Image", content.Sprite != null);
            view.EnableWidget("GradientTank", isUnit); 
            // The experience gradient appears only for units whose factor is not 1.
            view.EnableWidget("GradientExp", isUnit && (unit.ExpaFactor != 1f));
            view.EnableWidget("GradientPrice", !(type == ConsumableSlotType.None));
            view.EnableWidget("GradientVIP", content is IUIConsumable && ((IUIConsumable)content).IsVip);

            // A discount of 0.25 reads -25%; the icon shows only for discounts above zero.
            view.SetWidget("DiscountValue", "-" + content.Discount * 100 + "%", false);
            view.EnableWidget("DiscountIcon", (content.Discount > 0));
            view.SetWidget("Background", content is IUIUnitSlot ? new Color(0.0509803919f, 0.133333340f, 0.152941182f, 1f) : new Color(0.0666666701f, 0.211764708f, 0.2627451f, 1f), false);
            // A unit slot with Count -1 offers a tank purchase; any other count offers a slot
            // purchase.
            view.EnableWidget("Slot_BuyTank", content is IUIUnitSlot && slot.Count == -1);
            view.EnableWidget("Slot_BuySlot", content is IUIUnitSlot && slot.Count != -1);
			view.EnableWidget("Slot_BuyTank_Text", !ARGUEManager.IsBattle);
            Status status2 = Status.Default;
            if (content is IUIConsumable)
            {
                status2 = ARGUEStatic.CurrentUnit.GetConsumableStatus(content.ID);
            }
            // Installed consumables get the second green circle and bought ones the first; the
            // marker shows only for those two statuses.
            view.SetWidget("Bought", content is IUIConsumable && status2 == Status.Installed ? circleGreen2 : circleGreen, false);
            view.EnableWidget("Bought", content is IUIConsumable && (status2 == Status.Bought || status2 == Status.Installed));

            // The level label colour is left alone while the card is selected.
            if (!view.isSelected)
            {
                view.SetWidget("Level", isUnit && unit.IsPremium ? premiumLabelColor : normalLabelColor, false);
            }

            // Non-units clear the red overlay.
            if (!isUnit)
            {
                UpdateRed(false);
            }
        }

        private void UpdateRed(bool on, string text = "")
        {
            view.SetWidget("RedText", on ? text : string.Empty, false);
            view.EnableWidget("GradientRed", on);
        }

        private void UpdatePrice()
        {
            view.SetWidget("PriceIcon", ARGUETools.LoadSprite("Money", "Money_" + ((IUIConsumable)content).CurrentPrice.Type), false);
            // The price is the current amount times (1 - discount), truncated: 999 at 10% off
            // gives 899.1, shown as 899.
            view.SetWidget("PriceValue", ARGUETools.CurrencyFormat((int)(((IUIConsumable)content).CurrentPrice.Amount * (1f - content.Discount))), false);
        }

        protected override void UpdateEventHandler(PSYUpdateType type)
        {
            // Acts only on the one-second tick, and logs an error on each tick while bought is
            // missing.
            if (type != PSYUpdateType.Sec1)
            {
                return;
            }
            if (bought == null)
            {
                PSYDebug.Error(PSYDebug.Source.Temp, "Consumable {0} has 'Installed' status, but IUIUnit.GetBoughtConsumable returns NULL", this.type.ToString() + " " + content.ID);
            }
            else
            {
                view.SetWidget("PriceValue", bought.LifeTime <= 86000000 ? PSYTools.GetTimeString(bought.LifeTime, 3) : string.Empty, false);
            }
        }

        private void Clear()
        {
            view.EnableWidget("Name", false);
            view.EnableWidget("Image", false);
            view.EnableWidget("GradientTank", false);
            view.EnableWidget("GradientExp", false);
            view.EnableWidget("GradientPrice", false);
        }
    }
}
