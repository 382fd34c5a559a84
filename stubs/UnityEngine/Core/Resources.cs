// Stand-in for Unity's Resources: loads assets from JSON files under EngineLoop.DataPath + "/Resources/"
// (<path>.json; LoadAll takes every .json under the folder). A file holds the asset's saved fields; a "$type"
// key names the concrete class. A component type is loaded as a prefab (an asset GameObject, outside the scene,
// carrying that component and those listed under "$components", each with its "$type" and saved fields); a
// ScriptableObject is created and filled. A missing file gives null for GameObjects, components and
// ScriptableObjects, and a blank instance for other asset types (sound, textures). A Sprite is art only when
// its file is there (a placeholder file such as { "$type": "UnityEngine.Sprite" }): a missing one gives null.
// Loaded assets are cached by path and type, as Unity returns the same asset each time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, string> files;
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Normalize(path);
            if (Files.TryGetValue(key, out string file))
            {
                if (!loaded.TryGetValue(key, out Object asset) || Object.IsNull(asset))
                {
                    asset = LoadFile(file, systemTypeInstance);
                    if (Object.IsNull(asset))
                    {
                        return null;
                    }
                    loaded[key] = asset;
                }
                return Adapt(asset, systemTypeInstance);
            }
            string blankKey = key + "|" + systemTypeInstance.FullName;
            if (!loaded.TryGetValue(blankKey, out Object blank) || Object.IsNull(blank))
            {
                blank = Blank(systemTypeInstance, LastSegment((path ?? string.Empty).Replace('\\', '/').Trim('/')));
                if (!Object.IsNull(blank))
                {
                    loaded[blankKey] = blank;
                }
            }
            return blank;
        }

        // The asset a file gave, as the asked type: a prefab is its GameObject or one of its components.
        private static Object Adapt(Object asset, Type asked)
        {
            if (asset is Component component && !typeof(Component).IsAssignableFrom(asked))
            {
                asset = component.m_GameObject;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(asked))
            {
                return go.GetComponentOfType(asked);
            }
            return asked.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object asset in LoadAllOfType(path, typeof(T)))
            {
                if (asset is T found)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAllOfType(path, typeof(Object)).ToArray();
        }

        internal static void Reset()
        {
            foreach (Object asset in loaded.Values)
            {
                if (asset is Component component)
                {
                    Lifecycle.MarkDestroyed(component.m_GameObject);
                }
                else if (asset is GameObject go)
                {
                    Lifecycle.MarkDestroyed(go);
                }
                else if (!Object.IsNull(asset))
                {
                    asset.destroyed = true;
                }
            }
            loaded.Clear();
            files = null;
        }

        private static List<Object> LoadAllOfType(string path, Type type)
        {
            string folder = Normalize(path);
            List<string> keys = new List<string>();
            foreach (string key in Files.Keys)
            {
                if (folder.Length == 0 || key == folder || key.StartsWith(folder + "/", StringComparison.Ordinal))
                {
                    keys.Add(key);
                }
            }
            keys.Sort(StringComparer.Ordinal);
            List<Object> result = new List<Object>();
            foreach (string key in keys)
            {
                Object asset = Load(key, type);
                if (!Object.IsNull(asset) && type.IsInstanceOfType(asset))
                {
                    result.Add(asset);
                }
            }
            return result;
        }

        // Relative paths (lower case, '/' separated, no extension) of every .json file under Resources/.
        private static Dictionary<string, string> Files
        {
            get
            {
                if (files == null)
                {
                    files = new Dictionary<string, string>();
                    string root = Path.Combine(EngineLoop.DataPath, "Resources");
                    if (Directory.Exists(root))
                    {
                        foreach (string file in Directory.EnumerateFiles(root, "*.json", SearchOption.AllDirectories))
                        {
                            string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                            files[Normalize(relative.Substring(0, relative.Length - ".json".Length))] = file;
                        }
                    }
                }
                return files;
            }
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        private static string LastSegment(string key)
        {
            int slash = key.LastIndexOf('/');
            return slash < 0 ? key : key.Substring(slash + 1);
        }

        private static Object Blank(Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)
                || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Sprite) || type.IsAbstract || type.IsInterface)
            {
                return null;
            }
            Object blank = (Object)Lifecycle.CreateInstance(type);
            blank.m_Name = name;
            return blank;
        }

        private static Object LoadFile(string file, Type asked)
        {
            string text = File.ReadAllText(file);
            string originalName = Path.GetFileNameWithoutExtension(file);
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text, JsonUtility.ReadOptions))
                {
                    JsonElement root = document.RootElement;
                    if (root.ValueKind != JsonValueKind.Object)
                    {
                        Debug.LogError("Resources: " + file + " does not hold a JSON object.");
                        return null;
                    }
                    Type concrete = asked;
                    if (root.TryGetProperty("$type", out JsonElement typeName) && typeName.ValueKind == JsonValueKind.String)
                    {
                        Type named = SavedFields.ResolveType(typeName.GetString());
                        if (named == null)
                        {
                            Debug.LogError("Resources: " + file + " names an unknown type '" + typeName.GetString() + "'.");
                            return null;
                        }
                        bool prefab = (asked == typeof(GameObject) || typeof(Component).IsAssignableFrom(asked)) && typeof(Component).IsAssignableFrom(named);
                        if (!asked.IsAssignableFrom(named) && !prefab)
                        {
                            return null;
                        }
                        concrete = named;
                    }
                    return Create(root, concrete, asked, originalName);
                }
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + file + " is not valid JSON: " + e.Message);
                return null;
            }
        }

        private static Object Create(JsonElement root, Type concrete, Type asked, string name)
        {
            if (concrete == typeof(GameObject))
            {
                return new GameObject(name, true);
            }
            if (typeof(Component).IsAssignableFrom(concrete))
            {
                if (concrete.IsAbstract)
                {
                    return null;
                }
                GameObject prefab = new GameObject(name, true);
                Component component = prefab.AddComponentOfType(concrete);
                JsonUtility.ReadInto(root, component, 0);
                if (root.TryGetProperty("$components", out JsonElement more) && more.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement part in more.EnumerateArray())
                    {
                        Type partType = SavedFields.ResolveType(part.GetProperty("$type").GetString());
                        if (partType == null)
                        {
                            Debug.LogError("Resources: " + name + " names an unknown component type '" + part.GetProperty("$type").GetString() + "'.");
                            continue;
                        }
                        JsonUtility.ReadInto(part, prefab.AddComponentOfType(partType), 0);
                    }
                }
                return typeof(Component).IsAssignableFrom(asked) ? (Object)component : prefab;
            }
            if (concrete == typeof(Object) || concrete.IsAbstract || concrete.IsInterface)
            {
                return null;
            }
            Object asset = (Object)Lifecycle.CreateInstance(concrete);
            asset.m_Name = name;
            JsonUtility.ReadInto(root, asset, 0);
            if (asset is ScriptableObject scriptable)
            {
                Lifecycle.AwakenScriptable(scriptable);
            }
            return asset;
        }
    }
}
