/*
 * Shows a small two-line notification just above the Hangar window, sizes it to the wider line,
 * and hides it a fixed delay after its open animation ends. UINotificationMini carries the two
 * texts and an optional sprite, which the constructor leaves unset.
 */
using UnityEngine;

namespace RENRELOR
{
    public class WndNotificationMini : ARController
    {
        private IUINotificationMini content;

        protected override void OnSetup(PSYParams param)
        {
            content = param.Get<IUINotificationMini>(0);
        }

        protected override void Init()
        {
            // Places the window directly after the Hangar window among its siblings, so it draws
            // above the Hangar.
            transform.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.Hangar) + 1);

            view.SetWidget("Text1", content.Text1);
            view.SetWidget("Text2", content.Text2);
            view.SetWidget("Image", content.Sprite);

            // Forces layout so the text widgets' sizes are current before they are measured.
            Canvas.ForceUpdateCanvases();
            Vector2 val = view.GetWidget("Text1").Rect.sizeDelta;

            float maxWidth = Mathf.Max(val.x, view.GetWidget("Text2").Rect.sizeDelta.x);
            // Width is the wider text plus 140; height is fixed at 120.
            Rect.sizeDelta = new Vector2(maxWidth + 140, 120);
        }


        protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
        {
            switch (e)
            {
                case PSYAnimationEvent.Open:
                    DelayedFunction(2 + 2, () =>
                    {
                        PSYGUI.Hide(PSYWindow.NotificationMini);
                    });
                    break;
            }
        }

    }

    public class UINotificationMini : IUINotificationMini
    {
        public UINotificationMini(string text1, string text2)
        {
            Text1 = text1;
            Text2 = text2;
        }

        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public Sprite Sprite { get; set; }
    }
}
