/*
 * Describes one asset bundle. The serialized part holds its type, path, name, asset extension
 * (.prefab by default), version and CRC. The runtime part holds the byte size, download progress
 * and the loaded bundle. Assigning a non-null bundle sets loaded to true and Progress to 1.
 */
namespace RENRELOR
{
    using UnityEngine;
    using UnityEngine.Networking;

    [System.Serializable]
    public class AssetBundleData
    {
        [SerializeField] private AssetBundleType type;
        [SerializeField] private string path = string.Empty;
        [SerializeField] private string name = string.Empty;
        [SerializeField] private string extension = ".prefab";
        [SerializeField] private bool loaded;
        [SerializeField] private uint version;
        [SerializeField] private uint crc;
        /// <summary>
        /// A private field without SerializeField, so Unity does not serialize the loaded bundle
        /// with the rest of the data.
        /// </summary>
        private AssetBundle bundle;

        public string Name { get { return name; } }
        public uint CRC { get { return crc; } set { crc = value; } }
        public uint Version { get { return version; } }
        public ulong Bytes { get; set; }
        public float Progress { get; set; }
        public string Extension { get { return extension; } }
        public AssetBundleType Type { get { return type; } }
        public string Path { get { return path; } }

        public bool Loaded { get { return loaded; } set { loaded = value; } }
        public AssetBundle Bundle
        {
            get
            {
                return bundle;
            }
            // Assigning null keeps the current loaded and Progress values; only a non-null bundle
            // changes them.
            set
            {
                bundle = value;
                if (bundle != null)
                {
                    loaded = true;
                    Progress = 1;
                }
            }
        }
    }
}
