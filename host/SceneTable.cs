// The scenes the host builds, as Unity loaded them from scene files. Each scene is a file that ships with the
// game's data, Resources/Scenes/<SceneName>.json:
//   {"objects": [{"name": "UIRoot", "parent": null or "ParentName",
//                 "position": [x, y, z], "rotation": [x, y, z] (Euler angles), "scale": [x, y, z],
//                 "tag": "MainCamera", "active": true,
//                 "components": [{"type": "ARGUEStatic", "data": {...saved fields, as JsonUtility reads them...},
//                                 "refs": {"field": "ObjectName", "nested.field": "ObjectName", "list": ["A", "B"]}},
//                                ...]},
//                ...],
//   "services": "LoadingScene" (optional: a scene played by name at the start is played after that one)}
// Only "name" is required. A parent is an object named earlier in the same file, else an active object already
// in the scene (one kept from an earlier scene). "data" holds saved fields as JsonUtility reads them (a string
// for an engine-object field names a Resources asset); "refs" links saved fields to objects of the scene, as a
// scene file's references do: a GameObject field gets the named object, a component field that object's
// component of the field's type (an array or list field takes a list of names); a dotted path reaches into a
// nested saved object (a number picks an element of an array or list: "list.0.field"). A component type is
// found by its name (or full name) in the game's assembly "Program", then in "Stubs"; a type that is not there
// is skipped with a warning, so a scene still builds while some of the game's files are out of the build.
// Building follows Unity's scene load: every object is made inactive, gets its components and their saved
// fields, and is then switched on, the scene's top objects in file order, so each runs Awake and OnEnable then.
// Objects that stay across scenes mark themselves (DontDestroyOnLoad in their Awake); the host marks nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class SceneTable
    {
        // The first scene: the loader map (MapEntity "LoadingScene", Resources/Entities/Maps), which holds the UI
        // root and the services that stay for the whole game.
        public const string FirstScene = "LoadingScene";

        private static readonly string[] Assemblies = { "Program", "Stubs" };
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private static MethodInfo addComponent;
        private static MethodInfo getComponent;

        // The first scene. The stand-in's SceneManager gives the host no way to name the active scene, which the
        // game reads in Scenes.Awake; so the first scene is loaded as the game loads any scene: the load runs at
        // the start of the next frame, makes it the active scene, builds it (Build) and raises sceneLoaded.
        public static void BuildFirst(string scene = null)
        {
            SceneManager.LoadSceneAsync(scene ?? FirstScene);
        }

        // The scene a scene file names as "services", whose services it is played with; null if none.
        public static string Services(string name)
        {
            string file = Path.Combine(EngineLoop.DataPath, "Resources", "Scenes", name + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                return Text(document.RootElement, "services");
            }
        }

        // Builds a scene the game loads by name (EngineLoop.BuildScene).
        public static void Build(string name)
        {
            string file = Path.Combine(EngineLoop.DataPath, "Resources", "Scenes", name + ".json");
            if (!File.Exists(file))
            {
                Warn("no scene file '" + name + "' (" + file + "); the scene is empty.");
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                if (!document.RootElement.TryGetProperty("objects", out JsonElement objects) || objects.ValueKind != JsonValueKind.Array)
                {
                    Warn("scene '" + name + "' has no \"objects\" list.");
                    return;
                }
                Build(name, objects);
            }
        }

        private static void Build(string scene, JsonElement objects)
        {
            Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>();
            List<KeyValuePair<GameObject, bool>> top = new List<KeyValuePair<GameObject, bool>>();
            List<KeyValuePair<Component, JsonElement>> links = new List<KeyValuePair<Component, JsonElement>>();

            foreach (JsonElement entry in objects.EnumerateArray())
            {
                string name = Text(entry, "name") ?? "GameObject";
                GameObject go = new GameObject(name);
                go.SetActive(false);
                bool active = !entry.TryGetProperty("active", out JsonElement activeValue) || activeValue.ValueKind != JsonValueKind.False;

                string parentName = Text(entry, "parent");
                bool inScene = false;
                if (!string.IsNullOrEmpty(parentName))
                {
                    GameObject parent;
                    inScene = byName.TryGetValue(parentName, out parent);
                    if (!inScene)
                    {
                        parent = GameObject.Find(parentName);
                    }
                    if (parent != null)
                    {
                        go.transform.SetParent(parent.transform, false);
                    }
                    else
                    {
                        Warn(scene + ": no parent '" + parentName + "' for '" + name + "'; it is made a root.");
                    }
                }
                if (!byName.ContainsKey(name))
                {
                    byName[name] = go;
                }

                Place(go, entry);

                if (entry.TryGetProperty("components", out JsonElement components) && components.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement component in components.EnumerateArray())
                    {
                        Component added = AddComponent(scene, go, component);
                        if (added != null && component.TryGetProperty("refs", out JsonElement refs) && refs.ValueKind == JsonValueKind.Object)
                        {
                            links.Add(new KeyValuePair<Component, JsonElement>(added, refs));
                        }
                    }
                }

                if (inScene)
                {
                    // Below an object of this scene, which is still off: switching it on runs nothing yet.
                    go.SetActive(active);
                }
                else
                {
                    top.Add(new KeyValuePair<GameObject, bool>(go, active));
                }
            }

            foreach (KeyValuePair<Component, JsonElement> link in links)
            {
                foreach (JsonProperty field in link.Value.EnumerateObject())
                {
                    Link(scene, byName, link.Key, field.Name, field.Value);
                }
            }

            foreach (KeyValuePair<GameObject, bool> entry in top)
            {
                if (entry.Value && entry.Key != null)
                {
                    entry.Key.SetActive(true);
                }
            }
        }

        private static void Place(GameObject go, JsonElement entry)
        {
            Vector3 value;
            if (Vector(entry, "position", out value))
            {
                go.transform.localPosition = value;
            }
            if (Vector(entry, "rotation", out value))
            {
                go.transform.localEulerAngles = value;
            }
            if (Vector(entry, "scale", out value))
            {
                go.transform.localScale = value;
            }
            string tag = Text(entry, "tag");
            if (!string.IsNullOrEmpty(tag))
            {
                go.transform.tag = tag;
            }
        }

        private static Component AddComponent(string scene, GameObject go, JsonElement entry)
        {
            string typeName = Text(entry, "type");
            Type type = Resolve(typeName);
            if (type == null)
            {
                Warn(scene + ": no component type '" + typeName + "' in the build; skipped on '" + go.name + "'.");
                return null;
            }
            Component component = (Component)AddComponentMethod.MakeGenericMethod(type).Invoke(go, null);
            if (component == null || !entry.TryGetProperty("data", out JsonElement data) || data.ValueKind != JsonValueKind.Object)
            {
                return component;
            }
            try
            {
                JsonUtility.FromJsonOverwrite(data.GetRawText(), component);
            }
            catch (Exception e)
            {
                Warn(scene + ": the data of " + typeName + " on '" + go.name + "' was not applied: " + e.Message);
            }
            return component;
        }

        // Sets the saved field at the (dotted) path of the component to the named scene object(s).
        private static void Link(string scene, Dictionary<string, GameObject> byName, Component component, string path, JsonElement names)
        {
            object owner = component;
            string[] steps = path.Split('.');
            FieldInfo field = null;
            for (int i = 0; i < steps.Length; i++)
            {
                if (i < steps.Length - 1 && int.TryParse(steps[i], out int index) && owner is System.Collections.IList items)
                {
                    owner = index < items.Count ? items[index] : null;
                    continue;
                }
                field = owner == null ? null : FindField(owner.GetType(), steps[i]);
                if (field == null)
                {
                    Warn(scene + ": " + component.GetType().Name + " on '" + component.name + "' has no field '" + path + "'.");
                    return;
                }
                if (i < steps.Length - 1)
                {
                    owner = field.GetValue(owner);
                }
            }

            Type fieldType = field.FieldType;
            object value;
            if (names.ValueKind == JsonValueKind.Array)
            {
                bool isArray = fieldType.IsArray;
                Type element = isArray ? fieldType.GetElementType()
                    : fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) ? fieldType.GetGenericArguments()[0] : null;
                if (element == null)
                {
                    Warn(scene + ": the field '" + path + "' of " + component.GetType().Name + " takes no list.");
                    return;
                }
                List<object> items = new List<object>();
                foreach (JsonElement name in names.EnumerateArray())
                {
                    items.Add(Target(scene, byName, name.GetString(), element));
                }
                if (isArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    value = array;
                }
                else
                {
                    System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(fieldType);
                    foreach (object item in items)
                    {
                        list.Add(item);
                    }
                    value = list;
                }
            }
            else
            {
                value = Target(scene, byName, names.GetString(), fieldType);
            }
            field.SetValue(owner, value);
        }

        // The named object as the field's type: the object itself, or its component of that type.
        private static object Target(string scene, Dictionary<string, GameObject> byName, string name, Type type)
        {
            GameObject go;
            if (name == null || !byName.TryGetValue(name, out go))
            {
                go = name == null ? null : GameObject.Find(name);
            }
            if (go == null)
            {
                Warn(scene + ": no object '" + name + "' to link.");
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(UnityEngine.Object))
            {
                return go;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            object found = GetComponentMethod.MakeGenericMethod(type).Invoke(go, null);
            if (found == null)
            {
                Warn(scene + ": '" + name + "' has no " + type.Name + " to link.");
            }
            return found;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        // A component type by name or full name: the game's assembly first, then the stand-ins.
        private static Type Resolve(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (string assemblyName in Assemblies)
            {
                Assembly assembly = Load(assemblyName);
                if (assembly == null)
                {
                    continue;
                }
                found = assembly.GetType(name, false);
                if (found != null && !IsComponent(found))
                {
                    found = null;
                }
                if (found == null)
                {
                    foreach (Type candidate in Exported(assembly))
                    {
                        if (candidate.Name == name && IsComponent(candidate))
                        {
                            found = candidate;
                            break;
                        }
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            types[name] = found;
            return found;
        }

        private static bool IsComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition;
        }

        private static Assembly Load(string name)
        {
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loaded.GetName().Name == name)
                {
                    return loaded;
                }
            }
            try
            {
                return Assembly.Load(new AssemblyName(name));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Type[] Exported(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return Array.FindAll(e.Types, t => t != null);
            }
        }

        // GameObject.AddComponent<T>, for a type found at run time.
        private static MethodInfo AddComponentMethod
        {
            get
            {
                if (addComponent == null)
                {
                    foreach (MethodInfo method in typeof(GameObject).GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (method.Name == "AddComponent" && method.IsGenericMethodDefinition && method.GetParameters().Length == 0)
                        {
                            addComponent = method;
                        }
                    }
                }
                return addComponent;
            }
        }

        // GameObject.GetComponent<T>, for a field type known at run time.
        private static MethodInfo GetComponentMethod
        {
            get
            {
                if (getComponent == null)
                {
                    foreach (MethodInfo method in typeof(GameObject).GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (method.Name == "GetComponent" && method.IsGenericMethodDefinition && method.GetParameters().Length == 0)
                        {
                            getComponent = method;
                        }
                    }
                }
                return getComponent;
            }
        }

        private static string Text(JsonElement entry, string property)
        {
            return entry.TryGetProperty(property, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static bool Vector(JsonElement entry, string property, out Vector3 value)
        {
            value = Vector3.zero;
            if (!entry.TryGetProperty(property, out JsonElement array) || array.ValueKind != JsonValueKind.Array || array.GetArrayLength() != 3)
            {
                return false;
            }
            value = new Vector3((float)array[0].GetDouble(), (float)array[1].GetDouble(), (float)array[2].GetDouble());
            return true;
        }

        private static void Warn(string text)
        {
            Console.Error.WriteLine("SceneTable: " + text);
        }
    }
}
