// Stand-in for Unity's serialization rules (internal): which fields Unity saves (public or [SerializeField],
// not static/readonly/[NonSerialized], of a savable type), shared by JsonUtility, Instantiate, Resources and
// EngineLoop.Placeholder.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SavedFields
    {
        internal const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> jsonFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // The engine's own bases, whose fields are bookkeeping and never saved.
        internal static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        // Levels of a type's hierarchy below the engine bases, base first.
        internal static List<Type> Levels(Type type)
        {
            List<Type> levels = new List<Type>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                levels.Insert(0, t);
            }
            return levels;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serializedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                foreach (Type level in Levels(type))
                {
                    foreach (FieldInfo field in level.GetFields(InstanceFields))
                    {
                        if (IsSerializedField(field))
                        {
                            list.Add(field);
                        }
                    }
                }
                fields = list.ToArray();
                serializedFields[type] = fields;
            }
            return fields;
        }

        // JSON shape of a type: the engine's value types (Vector3, Color, ...) by all their fields, the rest by Unity's rule.
        internal static FieldInfo[] JsonFields(Type type)
        {
            if (!jsonFields.TryGetValue(type, out FieldInfo[] fields))
            {
                if (type.IsValueType && type.Assembly == EngineAssembly)
                {
                    fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                else
                {
                    fields = SerializedFields(type);
                }
                jsonFields[type] = fields;
            }
            return fields;
        }

        internal static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsStatic || field.IsLiteral || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(field.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            }
            Type element = ListElement(t);
            if (element != null)
            {
                return allowCollection && IsSerializableType(element, false);
            }
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.Assembly == EngineAssembly)
            {
                return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            }
            if (t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // As Unity's serializer leaves a new script: saved fields that are null become an empty array or list, an empty
        // string, or a new [Serializable] object (filled the same way, to Unity's depth limit).
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type t = field.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || field.GetValue(target) != null)
                {
                    continue;
                }
                if (t == typeof(string))
                {
                    field.SetValue(target, string.Empty);
                }
                else if (t.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else
                {
                    object value = CreateRaw(t);
                    field.SetValue(target, value);
                    if (ListElement(t) == null)
                    {
                        FillDefaults(value, depth + 1);
                    }
                }
            }
        }

        internal static Type ListElement(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static object CreateRaw(Type t)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : Lifecycle.CreateInstance(t);
        }

        internal static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!types.TryGetValue(name, out Type found))
            {
                found = Type.GetType(name, false);
                if (found == null)
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        found = assembly.GetType(name, false);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                if (found != null)
                {
                    types[name] = found;
                }
            }
            return found;
        }
    }
}
