/*
 * A kill-feed line. Initialize builds the text performer, translated action, victim, tints it by
 * team and places the line in slot 0; Move shifts it to another slot.
 */
using RENRELOR.NET;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR.UI
{
    public class ItemBattleChat : ItemUI, IItem
    {
        [SerializeField]
        private Text label;
        [SerializeField]
        private Color[] colors;

        public void Move(int index)
        {
            Vector3 Localpos = Vector3.zero;
            // Slots stack upward by the item's own height: with a height of 30, index 2 sits at y
            // = 60.
            Localpos.y = index * Height;
            rectTransform.anchoredPosition = Localpos;
        }

        public void Initialize(object[] parameters)
        {
            Initialize(0, parameters.Get<string>(0), parameters.Get<string>(1), parameters.Get<string>(2), parameters.Get<int>(0));
        }

        public void DesrtoySelf()
        {
            Destroy(gameObject);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            rectTransform.SetParent(parent, worldPositionStays);
        }

        public void UpdateText(string text)
        {

        }

        void Initialize(int index, string performer, string action, string victim, int team)
        {
            // team indexes colors directly, so it must fall within the array set in the inspector.
            label.color = colors[team];
            label.text = performer + " " + ExtensionMethods.Translate(action) + " " + victim;
            Move(index);
        }
    }
}
