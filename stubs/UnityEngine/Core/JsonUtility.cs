// Stand-in for Unity's JsonUtility: JSON of an object's saved fields (public or [SerializeField]; nested
// [Serializable] classes, arrays, lists; enums as numbers; engine objects as {"instanceID":n}).
// Reading also accepts, for an engine-object field, a string naming a Resources path, and a "$type" key naming
// the concrete class of a nested object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        internal static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        internal static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            using (JsonDocument document = JsonDocument.Parse(json, ReadOptions))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                object target = SavedFields.CreateRaw(type);
                ReadInto(document.RootElement, target, 0);
                return target;
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json, ReadOptions))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                ReadInto(document.RootElement, objectToOverwrite, 0);
            }
        }

        internal static void ReadInto(JsonElement json, object target, int depth)
        {
            foreach (FieldInfo field in SavedFields.JsonFields(target.GetType()))
            {
                if (json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target), depth));
                }
            }
        }

        private static object ReadValue(JsonElement json, Type type, object existing, int depth)
        {
            if (json.ValueKind == JsonValueKind.Null || json.ValueKind == JsonValueKind.Undefined)
            {
                return type.IsValueType ? existing : null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type == typeof(bool))
            {
                if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
                {
                    return json.GetBoolean();
                }
                return json.ValueKind == JsonValueKind.Number ? json.GetDouble() != 0.0 : existing;
            }
            if (type.IsEnum)
            {
                if (json.ValueKind == JsonValueKind.Number)
                {
                    return Enum.ToObject(type, ReadLong(json));
                }
                if (json.ValueKind == JsonValueKind.String && Enum.TryParse(type, json.GetString(), true, out object parsed))
                {
                    return parsed;
                }
                return existing;
            }
            if (type.IsPrimitive)
            {
                return ReadNumber(json, type, existing);
            }
            if (type == typeof(LayerMask) && json.ValueKind == JsonValueKind.Number)
            {
                return (LayerMask)(int)ReadLong(json);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    return Resources.Load(json.GetString(), type);
                }
                return existing;
            }
            if (depth >= MaxDepth)
            {
                return existing;
            }
            if (type.IsArray)
            {
                if (json.ValueKind != JsonValueKind.Array)
                {
                    return existing;
                }
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, json.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray())
                {
                    array.SetValue(ReadValue(item, element, DefaultOf(element), depth + 1), i++);
                }
                return array;
            }
            Type listElement = SavedFields.ListElement(type);
            if (listElement != null)
            {
                if (json.ValueKind != JsonValueKind.Array)
                {
                    return existing;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in json.EnumerateArray())
                {
                    list.Add(ReadValue(item, listElement, DefaultOf(listElement), depth + 1));
                }
                return list;
            }
            if (json.ValueKind != JsonValueKind.Object)
            {
                return existing;
            }
            Type concrete = type;
            if (json.TryGetProperty("$type", out JsonElement typeName) && typeName.ValueKind == JsonValueKind.String)
            {
                Type named = SavedFields.ResolveType(typeName.GetString());
                if (named != null && type.IsAssignableFrom(named))
                {
                    concrete = named;
                }
            }
            if (concrete.IsAbstract || concrete.IsInterface)
            {
                return existing;
            }
            object target = existing != null && existing.GetType() == concrete ? existing : SavedFields.CreateRaw(concrete);
            ReadInto(json, target, depth + 1);
            return target;
        }

        private static object DefaultOf(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private static long ReadLong(JsonElement json)
        {
            return json.TryGetInt64(out long l) ? l : (long)json.GetDouble();
        }

        private static object ReadNumber(JsonElement json, Type type, object existing)
        {
            try
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    return Convert.ChangeType(json.GetString(), type, CultureInfo.InvariantCulture);
                }
                if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
                {
                    return Convert.ChangeType(json.GetBoolean() ? 1 : 0, type, CultureInfo.InvariantCulture);
                }
                if (json.ValueKind != JsonValueKind.Number)
                {
                    return existing;
                }
                if (type == typeof(float) || type == typeof(double))
                {
                    return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
                }
                if (type == typeof(ulong))
                {
                    return json.TryGetUInt64(out ulong u) ? u : (ulong)json.GetDouble();
                }
                return Convert.ChangeType(ReadLong(json), type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                return existing;
            }
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in SavedFields.JsonFields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType, depth);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type declared, int depth)
        {
            if (value == null)
            {
                if (declared == typeof(string))
                {
                    writer.WriteStringValue(string.Empty);
                }
                else if (declared.IsArray || SavedFields.ListElement(declared) != null)
                {
                    writer.WriteStartArray();
                    writer.WriteEndArray();
                }
                else if (typeof(Object).IsAssignableFrom(declared))
                {
                    writer.WriteStartObject();
                    writer.WriteNumber("instanceID", 0);
                    writer.WriteEndObject();
                }
                else
                {
                    writer.WriteNullValue();
                }
                return;
            }
            switch (value)
            {
                case string s:
                    writer.WriteStringValue(s);
                    return;
                case bool b:
                    writer.WriteBooleanValue(b);
                    return;
                case Enum e:
                    writer.WriteNumberValue(Convert.ToInt64(e, CultureInfo.InvariantCulture));
                    return;
                case float f:
                    writer.WriteNumberValue(float.IsFinite(f) ? f : 0f);
                    return;
                case double d:
                    writer.WriteNumberValue(double.IsFinite(d) ? d : 0.0);
                    return;
                case ulong u:
                    writer.WriteNumberValue(u);
                    return;
                case char c:
                    writer.WriteNumberValue(c);
                    return;
                case Object o:
                    writer.WriteStartObject();
                    writer.WriteNumber("instanceID", Object.IsNull(o) ? 0 : o.instanceId);
                    writer.WriteEndObject();
                    return;
            }
            Type type = value.GetType();
            if (type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                return;
            }
            if (value is IList list && (type.IsArray || SavedFields.ListElement(type) != null))
            {
                Type element = type.IsArray ? type.GetElementType() : SavedFields.ListElement(type);
                writer.WriteStartArray();
                if (depth < MaxDepth)
                {
                    foreach (object item in list)
                    {
                        WriteValue(writer, item, element, depth + 1);
                    }
                }
                writer.WriteEndArray();
                return;
            }
            if (depth >= MaxDepth)
            {
                writer.WriteNullValue();
                return;
            }
            WriteObject(writer, value, depth + 1);
        }
    }
}
