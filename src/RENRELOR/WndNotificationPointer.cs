/*
 * Shows a one-line pointer notification directly above the Hangar window, widened to its text plus
 * 40 while keeping its height. It hides itself a fixed delay after the open animation completes.
 * UINotificationPointer is the data holder passed in setup.
 */
using UnityEngine;

namespace RENRELOR
{
    public class WndNotificationPointer : ARController
    {
        private IUINotificationPointer content;

        protected override void OnSetup(PSYParams param)
        {
            content = param.Get<IUINotificationPointer>(0);
        }

        protected override void Init()
        {
            transform.SetSiblingIndex(PSYGUI.GetWindowSiblingIndex(PSYWindow.Hangar) + 1);

            view.SetWidget("Text", content.Text);

            // Forces layout so the text widget's size is current before the window is widened to
            // it.
            Canvas.ForceUpdateCanvases();
            Rect.sizeDelta = new Vector2(view.GetWidget("Text").Rect.sizeDelta.x + 40, Rect.sizeDelta.y);
        }


        protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
        {
            switch (e)
            {
                case PSYAnimationEvent.Open:
                    DelayedFunction(2 + 2, () =>
                    {
                        PSYGUI.Hide(PSYWindow.NotificationPointer);
                    });
                    break;
            }
        }

    }

    public class UINotificationPointer : IUINotificationPointer
    {
        public UINotificationPointer(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public Sprite Sprite { get; set; }
    }
}
