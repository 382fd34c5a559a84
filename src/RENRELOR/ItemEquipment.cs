/*
 * Shows one equipment slot in a loadout. A Sprite parameter only sets the image. An IUIConsumable
 * shows its preview (or its sprite if it has none) at 86 by 86, plus its count, and a missing item
 * shows the empty sprite.
 */
#region

using UnityEngine;

#endregion

namespace RENRELOR
{

    public class ItemEquipment : ARController
    {
        public IUIConsumable item;

        public Sprite emptySprite;


        protected override void OnSetup(PSYParams param)
        {
            if (param.Get<Sprite>(0, null) != null)
            {
                view.SetWidget("Image", param.Get<Sprite>(0, null), true);
                return;
            }

            item = param.Get<IUIConsumable>(0, null);

            if (item == null)
            {
                Clear();
                return;
            }

            view.SetWidget("Image", item.SpritePreview == null ? item.Sprite : item.SpritePreview, item.SpritePreview != null);
            view.GetWidget("Image").SetSize(new Vector2(86, 86));

            // Only Ammunition slots show a count; other types get blank text.
            view.SetWidget("Text", item.SlotType != ConsumableSlotType.Ammunition ? string.Empty : item.Amount.Current.ToString());
        }


        private void Clear()
        {
            view.SetWidget("Image", emptySprite, true);
            view.SetWidget("Text", string.Empty);
        }
    }
}
