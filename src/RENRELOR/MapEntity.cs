/*
 * Holds one map's data as a ScriptableObject asset and exposes it through IMapEntity: ids, type,
 * location, text, and the resource names for its icon, minimap and loading screen. The string
 * fields store only names. The Sprite, Minimap and LoadingScreen getters turn those names into
 * sprites on every read, so each read is a new load call rather than a cached object. IsBattle
 * puts Battle and Tutorial maps in one group; MusicDispatcher uses it to choose loading music and
 * to notice leaving a battle.
 */
using System.IO;
using UnityEngine;

namespace RENRELOR
{
    [CreateAssetMenu(menuName = "RENRELOR/Map")]
    public class MapEntity : ScriptableObject, IMapEntity
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private int serverId;
        [SerializeField]
        private MapType mapType;
        [SerializeField]
        private FXLocation location;
        [SerializeField]
        private string title = string.Empty;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private string icon = string.Empty;
        [SerializeField]
        private string minimap = string.Empty;
        [SerializeField]
        private string path = string.Empty;
        [SerializeField]
        private string loadingScreen = string.Empty;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Has no setter, so the value comes only from the serialized asset.
        /// </summary>
        public int ServerID { get { return serverId; } }

        /// <summary>
        /// True for Battle and Tutorial; every other MapType, Hangar included, gives false.
        /// </summary>
        public bool IsBattle { get { return MapType == RENRELOR.MapType.Battle || MapType == RENRELOR.MapType.Tutorial; } }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public Sprite Sprite
        {
            // Calls Resources.Load on every access, using the icon name under the UI/Textures
            // folder.
            get { return Resources.Load<Sprite>("UI/Textures/" + icon); }
        }

        public Sprite Minimap
        {
            get { return ARGUETools.LoadResourceSprite(string.Empty, minimap); }
        }

        public Sprite LoadingScreen
        {
            get { return Resources.Load<Sprite>("UI/Textures/" + loadingScreen); }
        }

        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }


        public string Name
        {
            get { return title; }
            set { title = value; }
        }

        public string Path { get{ return path; } }

		/// <summary>
		/// Always true, whatever the asset holds.
		/// </summary>
		public bool IsActive { get { return true; } }

        public MapType MapType { get { return mapType; } }

        public FXLocation Location
        {
            get { return location; }
            set { location = value; }
        }
    }
}
