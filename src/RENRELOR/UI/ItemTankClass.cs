/*
 * A roster icon for one tank. Initialize unpacks class, team, slot index and alive flag. Init then
 * shows the class picture, tinted by side, and places it, or grays it when the tank is dead.
 */
using RENRELOR.NET;
using UnityEngine;
using UnityEngine.UI;

    namespace RENRELOR.UI
    {
        public class ItemTankClass : ItemUI, IItem
    {
        [SerializeField]
        private Image picture;
        [SerializeField]
        private Color[] colors;

        public void Initialize(object[] parameters)
        {
            Init(parameters.Get<UnitClass>(0), parameters.Get<int>(0), parameters.Get<int>(1), parameters.Get<bool>(0));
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

        public void Init(UnitClass tankClass, int team, int index, bool alive)
        {
            // A dead tank only turns gray; its sprite and position stay as an earlier call set
            // them.
            if (!alive)
            {
                picture.color = Color.gray;
                return;
            }

            picture.sprite = Resources.Load<Sprite>("UI/Battle/Textures/TankClass/" + tankClass.ToString());
            // colors[0] marks the local player's team and colors[1] any other team.
            picture.color = colors[team == StaticContainer.GameManager.Team ? 0 : 1];

            Move(index);
        }

        public void Move(int index)
        {
            // Slots sit 54 units apart on x: index -3 lands at x = -162 and index 2 at x = 108.
            rectTransform.anchoredPosition = new Vector2(index * 54, -15);
        }
    }
    }
