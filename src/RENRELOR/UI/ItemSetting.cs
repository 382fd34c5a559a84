/*
 * A row in the settings debug list that shows a setting's name and its value. UpdateText rewrites
 * only the value and leaves the name as set at creation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR.UI
{
    public class ItemSetting : ItemUI, IItem
    {
        [SerializeField]
        private Text key;
        [SerializeField]
        private Text value;

        public void Initialize(object[] parameters)
        {
            Init(parameters.Get<int>(0), parameters.Get<Setting>(0), parameters.Get<Clamper>(0));
        }

        public void DesrtoySelf()
        {
            Destroy(gameObject);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            rectTransform.SetParent(parent, worldPositionStays);
        }

        public void Init(int index, Setting setting, Clamper clamper)
        {
            key.text = setting.ToString();
            value.text = clamper.ToString();
            Move(index);
        }

        public void Move(int index)
        {
            // Rows go downward by their own height plus a 4-unit gap: with a height of 20, index 3
            // sits at y = -72.
            rectTransform.anchoredPosition = new Vector2(0, -index * (rectTransform.sizeDelta.y + 4));
        }

        public void UpdateText(string text)
        {
            value.text = text;
        }
    }
}
