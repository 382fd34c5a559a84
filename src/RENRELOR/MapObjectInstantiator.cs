/*
 * MapObject stores serialized paths and a map ID that defaults to -1, and Check is true only when
 * the given ID equals the stored one.
 */
using UnityEngine;

namespace RENRELOR
{
    public class MapObjectInstantiator : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }

    public class MapObject
    {
        [SerializeField] private string[] path;
        [MapSelectorAttribute]
        [SerializeField] private int mapId = -1;

        public bool Check(int mapId)
        {
            return this.mapId == mapId;
        }

        public void Instantiate(Transform parent)
        {

        }
    }
}
