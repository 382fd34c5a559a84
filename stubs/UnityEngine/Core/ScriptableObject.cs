// Stand-in for Unity's ScriptableObject: a data object outside the scene (Awake/OnEnable on creation,
// OnDisable/OnDestroy on Destroy).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool awoken;

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject created = (ScriptableObject)Lifecycle.CreateInstance(type);
            SavedFields.FillDefaults(created);
            Lifecycle.AwakenScriptable(created);
            return created;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
