/*
 * Adapts a shared background window to whichever other windows are open. Init sets its starting
 * animation, its draw order and its shop state once, and PSYEventHandler later switches animations
 * for preview and shop-tab events. The shop rule appears in both places, so decal and camouflage
 * tabs get the same treatment whether the shop was already open at Init or the tab changes later.
 */
using RENRELOR;
using UnityEngine;

namespace RENRELOR
{
    public class WndBackground : ARController
    {
        protected override void Init()
        {
            if (PSYGUI.WindowExists(PSYWindow.PickParty))
            {
                view.PlayAnimation(PSYAnimationEvent.Custom3);
            }
            if (PSYGUI.WindowExists(PSYWindow.Settings) && ARGUEManager.IsBattle)
            {
                // In battle with Settings open, the background takes the sibling index Settings
                // reports, so its draw order follows that window; otherwise it sits at the fixed
                // index 3.
                transform.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.Settings));
                view.GetWidget("Gradient1").SetPos(Vector3.zero);
            }
            else
            {
                transform.SetSiblingIndex(3);
            }
            if (PSYGUI.WindowExists(PSYWindow.Shop))
            {
                if (ARGUEStatic.CurrentSlotType == ConsumableSlotType.Camouflages || ARGUEStatic.CurrentSlotType == ConsumableSlotType.Decals)
                {
                    // Sets the Open animation directly to value 1 instead of playing it, which
                    // matches the Cease animation that the ShopTab handler plays for these same
                    // two slot types.
                    view.SetAnimationValue(PSYAnimationEvent.Open, 1f, new Vector4(0f, 0f, 0f, 0f));
                }
            }
        }

        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            if (e == PSYEvent.TankTreePreview)
            {
                view.PlayAnimation(param.Bool ? PSYAnimationEvent.Custom4 : PSYAnimationEvent.Custom7);
            }
            else if (e == PSYEvent.Preview)
            {
                view.PlayAnimation(param.Bool ? PSYAnimationEvent.Custom1 : PSYAnimationEvent.Custom2);
            }
            else if (e == PSYEvent.ShopTab)
            {
                switch (param.Get<ConsumableSlotType>(0, null, true))
                {
                    case ConsumableSlotType.Decals:
                    case ConsumableSlotType.Camouflages:
                        view.PlayAnimation(PSYAnimationEvent.Cease);
                        break;
                    default:
                        view.PlayAnimation(PSYAnimationEvent.Actuate);
                        break;
                }
            }
        }
    }
}
