/*
 * Fills a price button's Icon, Value and Text widgets through its view. The currency overload
 * loads a sprite from the Money group, named Money_ followed by the enum member's name.
 */
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;

namespace RENRELOR
{
    public class ButtonPrice : ARController
    {
        public void SetIcon(CurrencyType type)
        {
            view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + type));
        }

        public void SetIcon(Sprite sprite)
        {
            view.SetWidget("Icon", sprite);
        }

        public void SetValue(int value)
        {
            view.SetWidget("Value", value);
        }

        public void SetValue(string text)
        {
            view.SetWidget("Value", text);
        }

        public void SetText(string text)
        {
            view.SetWidget("Text", text);
        }
    }
}
