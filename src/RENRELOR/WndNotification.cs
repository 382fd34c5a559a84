/*
 * Shows a notification with a title, image, message and up to two buttons, and grows the window to
 * fit. A message that overflows the first text widget is split into a second one. Clicking a
 * button sends a NotificationResult with the button index and the notification, then hides the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
    public class WndNotification : ARController
    {
        [SerializeField]
        public ARController main;
        [SerializeField]
        private ARController buttonAccept;

        [SerializeField]
        private ARController buttonCancel;

        [SerializeField]
        RectTransform contentRect;

        private IUINotification content;

        protected override void OnSetup(PSYParams param)
        {
            content = param.Get<IUINotification>(0);
        }

        protected override void Init()
        {
            if (content == null)
            {
                return;
            }

            var text = content.Message;
            main.view.SetWidget("Title", content.Title);
            main.view.SetWidget("Image", content.Sprite);
            main.view.SetWidget("Message1", text);

            // Forces text layout so the visible character count read below reflects the new
            // message.
            Canvas.ForceUpdateCanvases();

            var length = main.view.GetWidget("Message1").Text.cachedTextGenerator.characterCountVisible;
            // Text past the visible part goes to Message2, dropping one space at the break.
            // Example: 120 characters with 80 visible and a space at index 80 puts 0-79 in
            // Message1 and 81-119 in Message2.
            if (length < text.Length)
            {
                main.view.SetWidget("Message1", text.Substring(0, length));
                main.view.SetWidget("Message2", text.Substring(text[length] == ' ' ? length + 1 : length));
            }

            // A second forced layout makes Message2's height current before the window is resized
            // to it.
            Canvas.ForceUpdateCanvases();

            // Height is a fixed 320 plus the laid-out height of Message2.
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, 320 + 
                main.view.GetWidget("Message2").Rect.sizeDelta.y);

            if (content.Buttons.Length > 0)
	            buttonAccept.view.SetWidget("Text", content.Buttons[0]);
            // With only one label, the cancel button is scaled to nothing and accept is moved to
            // (-30, 80).
            if (content.Buttons.Length > 1)
                buttonCancel.view.SetWidget("Text", content.Buttons[1]);
            else
            {
                buttonCancel.Rect.localScale = Vector3.zero;
                buttonAccept.Rect.anchoredPosition = new Vector2(-30, 80);
            }
        }

        protected override void OnChildClick(PSYViewEventArgs e)
        {
            if  (e.item != PSYItem.Button)
                return;

            PSYGUI.Event(PSYEvent.NotificationResult, PSYParams.New(e.index, content));
            PSYGUI.Hide(PSYWindow.Notification);
        }
    }
}
