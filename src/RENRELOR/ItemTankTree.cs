/*
 * Draws one tank card in a tech tree from an IUIUnit: sprite, class icon, level, price, status
 * badges, a shortened name and a status-based background. Setup stores the unit and calls
 * UpdateUI, which is public so the card can be redrawn later. The Deselect animation targets the
 * frame color at full alpha, so deselecting returns to it. Child clicks raise OnEyeToggled, and
 * selection changes play the eye controller's animations.
 */
#region Using

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace RENRELOR
{
    public class ItemTankTree : ARController
    {

        public IUIUnit content;
        public ARController eye;
        public Vector3 pos = Vector3.zero;
        public List<Image> wires = new List<Image>();

        public Color normalLabelColor = Color.white, normalFrameColor = Color.white;
        public Color premiumLabelColor = Color.white, premiumFrameColor = Color.white;

        public override void Setup(PSYParams param)
        {
            content = param.Get<IUIUnit>(0, null);
            // The parameters' Bool is passed on as the messageBox flag.
            UpdateUI(param.Bool);
        }

        public void UpdateUI(bool messageBox = false)
        {
            if (content == null)
            {

                Clear();
                return;
            }

            view.EnableWidget("Text", false);
            view.EnableWidget("Name", true);
            view.EnableWidget("Image", true);

            view.SetWidget("Image", content.Sprite, true);
            view.SetWidget("Type", ARGUETools.LoadSprite("TankType_" + content.UnitClass + (content.IsPremium ? "_Premium" : string.Empty), true), true);
            view.SetWidget("Level", content.Level);
            view.EnableWidget("GradientTank", true);

            // Skipped while selected, so the selection colors stay in place.
            if (!view.isSelected) {
                view.SetWidget("Level", content.IsPremium ? premiumLabelColor : normalLabelColor);
                view.SetWidget("Frame", content.IsPremium ? premiumFrameColor : normalFrameColor);
            }

            view.SetAnimationValue(PSYAnimationEvent.Deselect, PSYAnimation.Type.Color, PSYAnimation.Item.ParseV4(PSYTools.SetAlpha(content.IsPremium ? premiumFrameColor : normalFrameColor, 1)));

            // SET PRICE
            string price = ARGUETools.CurrencyFormat(content.CurrentPrice.Amount, true);

            view.SetWidget("PriceIcon", ARGUETools.LoadSprite("Money", "Money_" + content.CurrentPrice.Type));
            view.SetWidget("PriceValue", price);
            
            // The price gradient shows for any unit not yet bought, and for a bought one only when
            // messageBox is set.
            view.EnableWidget("GradientPrice", content.Status != Status.Bought ? true : messageBox);
            view.EnableWidget("Locked", content.Status == Status.Locked);
            view.EnableWidget("Bought", content.Status == Status.Bought);
            // The sale ribbon needs a sale price and a unit that is not bought.
            view.EnableWidget("Ribbon", content.SalePrice != null && content.Status != Status.Bought);

            //SET NAME
            var substr = content.Name.Substring(0, Mathf.Min(content.Name.Length, 16));
            // Names longer than 16 characters keep their first 16 followed by "...", so a
            // 20-character name loses its last 4; shorter names are shown whole.
            view.SetWidget("Name", substr + (substr.Length >= content.Name.Length ? string.Empty : "..."));

            // SET BACKGROUND COLOR
            view.SetWidget("Background", content.Status != Status.Bought ? new Color(0.05490196f, 0.14901961f, 0.1764706f) : new Color(0.105882354f, 0.3137255f, 0.39215687f));
        }

        public delegate void AddEyeSubscriber(ItemTankTree item, bool on);
        public event AddEyeSubscriber OnEyeToggled;

        protected override void OnChildClick(PSYViewEventArgs e)
        {
            base.OnChildClick(e);

            // Any child click raises the event with true.
            if (OnEyeToggled != null)
                OnEyeToggled(this, true);
        }

        protected override void OnViewSelect(PSYViewEventArgs e)
        {
            base.OnViewSelect(e);
            eye.view.PlayAnimation(PSYAnimationEvent.Custom1);
        }

        protected override void OnViewDeselect()
        {
            base.OnViewDeselect();
            eye.view.PlayAnimation(PSYAnimationEvent.Custom2);
        }

        private void Clear()
        {
            view.EnableWidget("Name", false);
            view.EnableWidget("Image", false);
            view.EnableWidget("GradientTank", false);
            view.EnableWidget("GradientPrice", false);

            if (!view.isSelected) {
                view.SetWidget("Level", normalLabelColor);
                view.SetWidget("Frame", normalFrameColor);
            }
        }
    }
}
