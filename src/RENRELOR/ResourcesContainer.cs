/*
 * Abstract base that turns an integer resource ID into a spawned GameObject, with subclasses
 * supplying the resource list through GetResources. When syncronize is set, only the Photon master
 * client spawns, as a networked scene object. Otherwise the prefab is fetched from the Effects
 * asset bundle, cached by path and cloned locally.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
    public abstract class ResourcesContainer : MonoBehaviour, IResourcesContainer
    {
        [SerializeField]
        protected Transform container;
        [SerializeField]
        private bool syncronize;
        [SerializeField]
        protected string path = "FX/";
        /// <summary>
        /// Built lazily on first access from Resources and never rebuilt, so later changes to what
        /// GetResources returns are not reflected.
        /// </summary>
        private Dictionary<int, Resource> resourcesByID;
        private Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();

        public virtual Resource[] Resources
        {
            get
            {
                return GetResources();
            }
        }

        public virtual Dictionary<int, Resource> ResourcesByID
        {
            get
            {
                if (resourcesByID == null)
                {
                    resourcesByID = new Dictionary<int, Resource>();
                    // For a duplicate ID the first entry is kept and later ones are only logged.
                    for (int i = 0; i < Resources.Length; i++)
                        if (resourcesByID.ContainsKey(Resources[i].ID))
                            Debug.LogError("Effect '" + Resources[i].Path + "' already added to dictionary! ID: " + Resources[i].ID, this);
                        else
                            resourcesByID.Add(Resources[i].ID, Resources[i]);
                }
                return resourcesByID;
            }
        }

        private void Start()
        {
            // Falls back to this object's own transform when none is assigned in the Inspector.
            if (container == null)
                container = transform;
        }

        public abstract Resource[] GetResources();

        protected GameObject Instantiate(int id, Vector3 position = new Vector3(),
            Quaternion rotation = new Quaternion(), object[] instantiationData = null)
        {
            // This path indexes the Resources array by id, while InstantiateResource looks the id
            // up against Resource.ID in ResourcesByID.
            if (id >= Resources.Length)
                return null;
            // Non-master clients get null here; a scene object created through Photon is
            // replicated to them by the network instead.
            if (syncronize)
                if (PhotonNetwork.isMasterClient)
                {
                    ColoredDebug.Log(name + " InstantiateSceneObject: [" + path + Resources[id].Path + "]", this, "yellow");
                    var obj = PhotonNetwork.InstantiateSceneObject(path + Resources[id].Path, position, rotation, 0, instantiationData);
                    return obj;
                }
                else
                    return null;
            else
                return InstantiateResource(id, position, rotation);
        }

        protected virtual GameObject InstantiateResource(int id, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion())
        {
            Resource key = null;
            if(!ResourcesByID.TryGetValue(id, out key))
            {
                Debug.LogError("Effect " + id + " is not found", this);
                return null;
            }

            UnityEngine.Object obj = null;
            // A failed load is cached as null too, so later requests for that path log the error
            // again without asking the bundle loader a second time.
            if (!loadedResources.TryGetValue(key.Path, out obj))
            {
                if (id >= Resources.Length)
                    return null;
                obj = ExtensionMethods.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader).Get<GameObject>(AssetBundleType.Effects, path + key.Path);
                loadedResources.Add(key.Path, obj);
            }
            if (obj == null)
            {
                Debug.LogError("Effect " + id + " was not found; Path: '" + key.Path + "'", this);
                return null;
            }
            var go = (GameObject)Instantiate(obj, position, rotation);
            return go;
        }
    }
}
