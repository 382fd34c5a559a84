// Stand-in for Unity's Instantiate (internal): copies a GameObject with its children and components, or another
// object. Game scripts get their saved fields copied (public or [SerializeField]; nested [Serializable] objects,
// arrays and lists copied, not shared), engine components their value, string and object fields; references to
// objects inside the copied hierarchy point to the copies. The copy wakes (Awake, OnEnable) once it is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component component)
            {
                source = component.m_GameObject;
            }
            if (source == null)
            {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.m_Name = source.m_Name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            if (!Object.IsNull(parent))
            {
                root.m_Transform.SetParent(parent, false);
            }
            if (placed)
            {
                root.m_Transform.position = position;
                root.m_Transform.rotation = rotation;
            }
            root.SetActive(source.m_ActiveSelf);
            return map[original];
        }

        // Builds the copy inactive (each object's own flag is set once it hangs under an inactive root), so nothing
        // wakes before all fields are in.
        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.m_Name);
            copy.m_ActiveSelf = false;
            copy.m_Tag = source.m_Tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.m_Transform] = copy.m_Transform;
            CopyTransform(source.m_Transform, copy.m_Transform);
            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                Component added = (Component)Lifecycle.CreateInstance(component.GetType());
                copy.Attach(added);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)added).m_Enabled = behaviour.m_Enabled;
                }
                map[component] = added;
            }
            foreach (Transform child in source.m_Transform.children)
            {
                GameObject childCopy = CopyTree(child.m_GameObject, map);
                childCopy.m_Transform.SetParent(copy.m_Transform, false);
                childCopy.m_ActiveSelf = child.m_GameObject.m_ActiveSelf;
            }
            return copy;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            if (from is RectTransform rectFrom && to is RectTransform rectTo)
            {
                rectTo.anchorMin = rectFrom.anchorMin;
                rectTo.anchorMax = rectFrom.anchorMax;
                rectTo.sizeDelta = rectFrom.sizeDelta;
                rectTo.pivot = rectFrom.pivot;
            }
        }

        private static Object CloneAsset(Object original)
        {
            if (original is ScriptableObject)
            {
                ScriptableObject copy = (ScriptableObject)Lifecycle.CreateInstance(original.GetType());
                copy.m_Name = original.m_Name + "(Clone)";
                CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
                Lifecycle.AwakenScriptable(copy);
                return copy;
            }
            // Engine assets (materials, sprites...): every field, with their collections copied rather than shared.
            Object clone = original.ShallowCopy();
            clone.RenewIdentity();
            clone.m_Name = original.m_Name + "(Clone)";
            for (Type t = clone.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(SavedFields.InstanceFields))
                {
                    object value = field.GetValue(clone);
                    if (value is Array array)
                    {
                        field.SetValue(clone, array.Clone());
                    }
                    else if (value != null && value.GetType().IsGenericType && !field.IsInitOnly)
                    {
                        Type definition = value.GetType().GetGenericTypeDefinition();
                        if (definition == typeof(List<>) || definition == typeof(Dictionary<,>) || definition == typeof(HashSet<>))
                        {
                            field.SetValue(clone, Activator.CreateInstance(value.GetType(), value));
                        }
                    }
                }
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (Type level in SavedFields.Levels(from.GetType()))
            {
                bool engine = level.Assembly == SavedFields.EngineAssembly;
                foreach (FieldInfo field in level.GetFields(SavedFields.InstanceFields))
                {
                    if (field.IsLiteral || field.IsInitOnly)
                    {
                        continue;
                    }
                    if (!engine && !SavedFields.IsSerializedField(field))
                    {
                        continue;
                    }
                    if (TryCopy(field.GetValue(from), engine, map, 0, out object value))
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }

        // The copy of one field value; false when the value is not copied (the copy keeps its constructor's value).
        private static bool TryCopy(object value, bool engine, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string)
            {
                return true;
            }
            if (value is Object reference)
            {
                if (map.TryGetValue(reference, out Object mapped))
                {
                    result = mapped;
                }
                return true;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return true;
            }
            if (depth >= MaxDepth)
            {
                return false;
            }
            if (value is Array array && type.GetArrayRank() == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (!TryCopy(array.GetValue(i), engine, map, depth + 1, out object element))
                    {
                        return false;
                    }
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (SavedFields.ListElement(type) != null)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    if (!TryCopy(item, engine, map, depth + 1, out object element))
                    {
                        return false;
                    }
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            if (!engine && SavedFields.IsSerializableType(type, false))
            {
                object copy = SavedFields.CreateRaw(type);
                foreach (FieldInfo field in SavedFields.SerializedFields(type))
                {
                    if (TryCopy(field.GetValue(value), false, map, depth + 1, out object fieldValue))
                    {
                        field.SetValue(copy, fieldValue);
                    }
                }
                result = copy;
                return true;
            }
            return false;
        }
    }
}
