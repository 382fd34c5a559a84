// Stand-in for Unity's GameObject: a named node carrying components, with a Transform, active state
// (Awake/OnEnable/OnDisable cascade through the hierarchy), component lookups and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // An asset (a prefab from Resources) is outside the scene: never active in the hierarchy, never found.
        internal readonly bool isAsset;
        internal bool dontDestroyOnLoad;
        internal bool beingDestroyed;
        internal string m_Tag = "Untagged";
        internal int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            m_Name = name;
            isAsset = asset;
            // Every object gets a RectTransform, so UI lookups of RectTransform find one, as they would on UI prefabs.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (!asset)
            {
                EngineLoop.roots.Add(m_Transform);
            }
        }

        public Transform transform { get { return m_Transform; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return ReferenceEquals(parent, null) ? !isAsset : parent.m_GameObject.activeInHierarchy;
            }
        }

        // Active self and in every ancestor, ignoring the asset flag (what component searches test).
        internal bool ActiveInTree
        {
            get
            {
                if (!m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return ReferenceEquals(parent, null) || parent.m_GameObject.ActiveInTree;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || m_ActiveSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                Lifecycle.HierarchyActiveChanged(this, after);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentOfType(typeof(T));
        }

        internal Component AddComponentOfType(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform;
            }
            Component component = (Component)Lifecycle.CreateInstance(type);
            SavedFields.FillDefaults(component);
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Lifecycle.Awaken(behaviour);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !isAsset)
            {
                EngineLoop.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal Component GetComponentOfType(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        internal T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            if (includeInactive || ActiveInTree)
            {
                CollectInChildren(this, includeInactive, result);
            }
            return result.ToArray();
        }

        internal static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            foreach (Component component in go.components)
            {
                if (component is T found)
                {
                    result.Add(found);
                }
            }
            foreach (Transform child in go.m_Transform.children.ToArray())
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf)
                {
                    CollectInChildren(child.m_GameObject, includeInactive, result);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.m_Name != path[0] || !go.activeInHierarchy)
                {
                    continue;
                }
                if (path.Length == 1)
                {
                    return go;
                }
                Transform found = go.m_Transform.Find(string.Join("/", path, 1, path.Length - 1));
                if (!IsNull(found) && found.m_GameObject.activeInHierarchy)
                {
                    return found.m_GameObject;
                }
            }
            return null;
        }
    }
}
