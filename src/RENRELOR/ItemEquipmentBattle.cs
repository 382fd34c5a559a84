/*
 * Shows one equipment slot on the battle HUD from an IUIConsumable: its sprite and a filled
 * background. An Ammunition item also gets its count, a one-based slot number and a frame tinted
 * by whether it is active. A null item restores the empty background and hides the rest.
 */
#region

using Tanks.Battle;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace RENRELOR
{

    public class ItemEquipmentBattle : ARController
    {
        public IUIConsumable content;
        public Sprite emptySprite;
        public Sprite backSprite;

        [SerializeField]
        private Color colorSelected;

        [SerializeField]
        private Color colorDeSelected;

        PSYWidget backWidget;


        protected override void Init()
        {
            // On mobile the TextButton widget is hidden.
            if (StaticType.Input.Instance<IInput>().IsMobile)
                view.EnableWidget("TextButton", false);
        }


        protected override void OnSetup(PSYParams param)
        {
            // The background widget is cached on the first setup; Clear uses it and is called only
            // after this point.
            if(backWidget == null)
            {
                backWidget = view.GetWidget("Background");
            }

            content = param.Get<IUIConsumable>(0, null);

            if (content == null)
            {
                Clear();
                return;
            }

            view.EnableWidget("Image", true);
            view.SetWidget("Image", content.Sprite);

            backWidget.Image.type = Image.Type.Filled;
            backWidget.Set(backSprite);

            if (content.SlotType == ConsumableSlotType.Ammunition)
            {
                // Amounts of 1000 or more show as "∞", so 999 reads "999" and 1000 reads "∞".
                view.SetWidget("Text", content.Amount.Current < 1000 ? content.Amount.Current.ToString() : "∞");
                view.SetWidget("TextButton", StaticContainer.MainData.GetNumberBySloId(content.SlotID) + 1);

                view.EnableWidget("Frame", true);
                view.GetWidget("Frame").SetColor(content.IsActive ? colorSelected : colorDeSelected, true);
            }
        }


        private void Clear()
        {
            backWidget.Image.type = Image.Type.Simple;
            backWidget.Set(emptySprite);

            view.SetWidget("Text", string.Empty);
            view.EnableWidget("Frame", false);
            view.EnableWidget("Image", false);
        }
    }
}
