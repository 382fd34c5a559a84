/*
 * Drives the on-screen fire button. Each frame it copies the current unit's weapon reload progress
 * into the button's ProgressReload widget. Pressing or releasing button 4 sends Fire1 down and up
 * button events and plays the press and release animations.
 */
using RENRELOR;
using UnityEngine;

namespace RENRELOR
{
    public class WndBattleShooting : ARController
    {
        [SerializeField]
        private PSYView button;

        private float rechargingProgress;

        private void Update()
        {
            if (!StaticContainer.BattleController.CurrentUnit)
                return;

            // The widget is written only when the progress value changes.
            if (rechargingProgress == StaticContainer.BattleController.CurrentUnit.WeaponReloadingProgress)
                return;

            rechargingProgress = StaticContainer.BattleController.CurrentUnit.WeaponReloadingProgress;
            button.SetWidget("ProgressReload", rechargingProgress, false);
        }

        protected override void OnChildMouseDown(PSYViewEventArgs e)
        {
            switch (e.item)
            {
                case PSYItem.Button:
                    PSYParams parameters = new PSYParams();
                    // For any other button index the event is still sent, with empty parameters.
                    switch (e.index)
                    {
                        case 4:
                            parameters.Add(ButtonKey.Fire1);
                            parameters.Add(ButtonMode.Down);
                            button.PlayAnimation(PSYAnimationEvent.Custom1);                        
                            break;
                    }
                    PSYGUI.Event(PSYEvent.Button, parameters);
                    break;
            }
        }

        protected override void OnChildMouseUp(PSYViewEventArgs e)
        {
            switch (e.item)
            {
                case PSYItem.Button:
                    PSYParams parameters = new PSYParams();
                    switch (e.index)
                    {
                        // Release mirrors the press: Fire1 with ButtonMode.Up and the second
                        // custom animation.
                        case 4:
                            parameters.Add(ButtonKey.Fire1);
                            parameters.Add(ButtonMode.Up);
                            button.PlayAnimation(PSYAnimationEvent.Custom2);
                            break;
                    }
                    PSYGUI.Event(PSYEvent.Button, parameters);
                    break;
            }
        }
    }
}
