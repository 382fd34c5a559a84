/*
 * A map choice in a list. Initialize loads the icon by the map's enum name, places the item and
 * stores the map id. Click then reports that id to the UI container as a map button press.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR.UI
{
    public class ItemLoadMap : ItemUI, IItem
    {
        [SerializeField] private Image icon;

        int mapId = -1;

        public void DesrtoySelf()
        {
            Destroy(gameObject);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            rectTransform.SetParent(parent, worldPositionStays);
        }


        public void Init(params object[] parameters)
        {
            Initialize(parameters);
        }

        public void UpdateText(string text)
        {
        }

        public void Initialize(object[] parameters)
        {
            var sprite = Resources.Load<Sprite>("UI/Sprites/Maps/" + parameters.Get<MapId>(0));
            // If no sprite exists at that resource path, the icon keeps the sprite the prefab
            // already had.
            if (sprite != null)
            {
                icon.sprite = sprite;
            }
            Move(parameters.Get<int>(0));
            mapId = (int)parameters.Get<MapId>(0);
            PSYDebug.Log(PSYDebug.Source.Temp, "mapId {0}", mapId);
        }

        public void Move(int index)
        {
            Vector3 Localpos = Vector3.zero;
            // Rows go downward by the item's height: with a height of 40, index 3 sits at y =
            // -120.
            Localpos.y = -index * Height;
            rectTransform.anchoredPosition = Localpos;
        }

        public void Click()
        {
            Debug.Log(name + " click on " + mapId);
            ((ISender)StaticContainer.UI).Event(Message.ButtonUI, ButtonType.Map, mapId);
        }
    }
}
