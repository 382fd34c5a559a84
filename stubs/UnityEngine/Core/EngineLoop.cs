// Stand-in for Unity's player loop, for the host (not Unity API): runs frames on the simulated clock, takes the
// device's input, builds blank placeholders for missing prefabs, and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const int MaxFixedStepsPerFrame = 20;

        // Root transforms of the scene, in order (their sibling order); every live non-asset object hangs below one.
        internal static readonly List<Transform> roots = new List<Transform>();
        // Every script added to a scene object, in the order added (the order of Start/Update calls).
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static float fixedAccumulator;
        private static string dataPath = AppContext.BaseDirectory;

        // Set by the host: builds the named scene's objects when a scene is loaded.
        public static Action<string> BuildScene;

        // Set by Application.Quit.
        public static bool QuitRequested;

        // Silences the default Debug output.
        public static bool Quiet;

        // The folder holding Resources/ (default: the program's folder).
        public static string DataPath
        {
            get { return dataPath; }
            set
            {
                dataPath = value;
                Resources.Reset();
            }
        }

        // One frame: clock, scene loads asked for last frame, Start, fixed steps (FixedUpdate, then coroutines waiting
        // for it), Update, coroutines, LateUpdate, the cameras' pre-cull (the render step), end-of-frame coroutines,
        // triggers, queued destroys; then the one-frame input flags are cleared.
        public static void Frame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Graphics.instancedDraws.Clear();
            SceneManager.RunPendingLoads();
            RunStarts();

            fixedAccumulator += Time.s_DeltaTime;
            float frameDelta = Time.s_DeltaTime;
            int steps = 0;
            while (fixedAccumulator >= Time.s_FixedDeltaTime && steps < MaxFixedStepsPerFrame)
            {
                fixedAccumulator -= Time.s_FixedDeltaTime;
                steps++;
                Time.s_DeltaTime = Time.s_FixedDeltaTime;
                CallOnStarted(h => h.FixedUpdate);
                Coroutines.Resume(WaitKind.FixedUpdate);
            }
            if (steps == MaxFixedStepsPerFrame)
            {
                fixedAccumulator = 0f;
            }
            Time.s_DeltaTime = frameDelta;

            CallOnStarted(h => h.Update);
            Coroutines.Resume(WaitKind.NextFrame);
            CallOnStarted(h => h.LateUpdate);
            if (Camera.onPreCull != null)
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && Camera.onPreCull != null)
                    {
                        Camera.onPreCull(camera);
                    }
                }
            }
            GUI.BeginPass(guiKey);
            guiKey = KeyCode.None;
            CallOnStarted(h => h.OnGUI);
            GUI.EndPass();
            Coroutines.Resume(WaitKind.EndOfFrame);
            Physics.UpdateTriggers();
            RunDestroys();
            Coroutines.RemoveFinished();
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        private static KeyCode guiKey;

        // A key event for the next frame's OnGUI pass (IMGUI), apart from the Input state.
        public static void SendGuiKey(KeyCode key)
        {
            guiKey = key;
        }

        // Text typed into the focused IMGUI text field in the next frame's OnGUI pass.
        public static void TypeGui(string text)
        {
            GUI.Type(text);
        }

        // What the last OnGUI pass showed: window titles, labels and text fields.
        public static string GuiScreen()
        {
            return GUI.Shown;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetAxis(string name, float value)
        {
            Input.SetAxis(name, value);
        }

        // Moves the pointer; a button of 0..2 is also pressed (down) or released. A button of -1 only moves.
        public static void SetMouse(Vector3 position, int button, bool down)
        {
            Input.SetMouse(position, button, down);
        }

        public static void SetTouches(Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        // A blank stand-in for a missing prefab: a new object carrying the component; its null saved fields of
        // component types (and GameObject) get blank children named after the fields, two levels deep; then it
        // is activated, so Awake sees the fields filled.
        public static GameObject Placeholder(Type componentType, string name)
        {
            GameObject go = new GameObject(name);
            go.m_ActiveSelf = false;
            Component main = go.AddComponentOfType(componentType);
            FillFields(main, go, 1);
            go.SetActive(true);
            return go;
        }

        // Destroys every object at once (OnDisable and OnDestroy run, as when the player quits) and clears the clock,
        // coroutines, input and scene state.
        public static void Reset()
        {
            foreach (Transform root in roots.ToArray())
            {
                Lifecycle.DestroyGameObject(root.m_GameObject, true);
            }
            roots.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            fixedAccumulator = 0f;
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Physics.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            Debug.Reset();
            QuitRequested = false;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (Transform root in roots)
            {
                Collect(root, all);
            }
            return all;
        }

        private static void Collect(Transform transform, List<GameObject> all)
        {
            all.Add(transform.m_GameObject);
            foreach (Transform child in transform.children)
            {
                Collect(child, all);
            }
        }

        // Components (or objects) of a type on objects active in the scene, in hierarchy order.
        internal static IEnumerable<Object> FindActiveObjects(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component component in go.components)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        found.Add(component);
                    }
                }
            }
            return found;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + Math.Max(delay, 0f)));
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    Lifecycle.DestroyGameObject(go, callbacks);
                    break;
                case Transform transform:
                    Debug.LogError("Can't destroy Transform component of '" + transform.name + "'. Destroy the game object instead.", transform);
                    break;
                case Component component:
                    Lifecycle.DestroyComponent(component, callbacks);
                    break;
                case ScriptableObject scriptable:
                    Lifecycle.DestroyScriptable(scriptable, callbacks);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void RunStarts()
        {
            // Scripts added by a Start get their own Start before this frame's updates.
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                {
                    if (!behaviour.started && behaviour.awoken && behaviour.m_Enabled && !behaviour.destroyed && behaviour.m_GameObject.activeInHierarchy)
                    {
                        any = true;
                        Lifecycle.Start(behaviour);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void CallOnStarted(Func<Hooks, MethodInfo> message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.m_Enabled && !behaviour.destroyed && behaviour.m_GameObject.activeInHierarchy)
                {
                    MethodInfo method = message(Hooks.Of(behaviour.GetType()));
                    if (method != null)
                    {
                        Lifecycle.Call(behaviour, method);
                    }
                }
            }
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 10 && pendingDestroys.Count > 0; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < pendingDestroys.Count; i++)
                {
                    if (pendingDestroys[i].Value <= Time.s_Time)
                    {
                        due.Add(pendingDestroys[i].Key);
                        pendingDestroys.RemoveAt(i--);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj, true);
                }
            }
        }

        private static void FillFields(Component component, GameObject owner, int level)
        {
            foreach (FieldInfo field in SavedFields.SerializedFields(component.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(component);
                if (value is Object existing ? !Object.IsNull(existing) : value != null)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    field.SetValue(component, NewChild(owner, field.Name));
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    GameObject child = NewChild(owner, field.Name);
                    Component added = child.AddComponentOfType(type);
                    field.SetValue(component, added);
                    if (level < 2 && !(added is Transform))
                    {
                        FillFields(added, child, level + 1);
                    }
                }
                else if (type.IsArray && IsComponentOrObject(type.GetElementType()))
                {
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (SavedFields.ListElement(type) != null && IsComponentOrObject(SavedFields.ListElement(type)))
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
            }
        }

        private static bool IsComponentOrObject(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        private static GameObject NewChild(GameObject owner, string name)
        {
            GameObject child = new GameObject(name);
            child.m_Transform.SetParent(owner.m_Transform, false);
            return child;
        }
    }
}
