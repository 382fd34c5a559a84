// Stand-in for Unity's script message dispatch (internal): finds a script's Awake/OnEnable/Start/Update/...
// methods by reflection and calls them, logging exceptions the way Unity does instead of stopping the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class Hooks
    {
        private static readonly Dictionary<Type, Hooks> cache = new Dictionary<Type, Hooks>();

        internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnGUI, FixedUpdate, OnDisable, OnDestroy, OnTriggerEnter, OnTriggerExit;

        internal static Hooks Of(Type type)
        {
            if (!cache.TryGetValue(type, out Hooks hooks))
            {
                hooks = new Hooks
                {
                    Awake = Find(type, "Awake", null),
                    OnEnable = Find(type, "OnEnable", null),
                    Start = Find(type, "Start", null),
                    Update = Find(type, "Update", null),
                    LateUpdate = Find(type, "LateUpdate", null),
                    OnGUI = Find(type, "OnGUI", null),
                    FixedUpdate = Find(type, "FixedUpdate", null),
                    OnDisable = Find(type, "OnDisable", null),
                    OnDestroy = Find(type, "OnDestroy", null),
                    OnTriggerEnter = Find(type, "OnTriggerEnter", typeof(Collider)),
                    OnTriggerExit = Find(type, "OnTriggerExit", typeof(Collider)),
                };
                cache[type] = hooks;
            }
            return hooks;
        }

        // The most derived method of that name taking no argument (or the one given), at any visibility.
        private static MethodInfo Find(Type type, string name, Type argument)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition || method.IsAbstract)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (argument == null ? parameters.Length == 0 : parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(argument))
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }

    internal static class Lifecycle
    {
        internal static object CreateInstance(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ArgumentException("Cannot create an instance of the abstract type '" + type.FullName + "'.");
            }
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        internal static object Call(Object target, MethodInfo method, params object[] arguments)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, arguments.Length == 0 ? null : arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogExceptionInternal(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogExceptionInternal(e, target);
            }
            return null;
        }

        // Awake once, then OnEnable if enabled, for a behaviour whose object is active in the hierarchy.
        internal static void Awaken(MonoBehaviour behaviour)
        {
            Hooks hooks = Hooks.Of(behaviour.GetType());
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, hooks.Awake);
            }
            if (behaviour.m_Enabled && !behaviour.enableDelivered && !behaviour.destroyed && behaviour.m_GameObject.activeInHierarchy)
            {
                behaviour.enableDelivered = true;
                Call(behaviour, hooks.OnEnable);
            }
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.enableDelivered)
            {
                behaviour.enableDelivered = false;
                Call(behaviour, Hooks.Of(behaviour.GetType()).OnDisable);
            }
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed || ReferenceEquals(behaviour.m_GameObject, null) || !behaviour.awoken || !behaviour.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (behaviour.m_Enabled)
            {
                Awaken(behaviour);
            }
            else
            {
                Disable(behaviour);
            }
        }

        internal static void Start(MonoBehaviour behaviour)
        {
            behaviour.started = true;
            object result = Call(behaviour, Hooks.Of(behaviour.GetType()).Start);
            if (result is IEnumerator routine && !behaviour.destroyed && behaviour.m_GameObject.activeInHierarchy)
            {
                Coroutines.Start(behaviour, routine);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    Awaken(behaviour);
                }
            }
            foreach (Transform child in go.m_Transform.children.ToArray())
            {
                if (child.m_GameObject.activeInHierarchy)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    Disable(behaviour);
                    Coroutines.StopAll(behaviour);
                }
            }
            foreach (Transform child in go.m_Transform.children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        internal static void AwakenScriptable(ScriptableObject so)
        {
            Hooks hooks = Hooks.Of(so.GetType());
            so.awoken = true;
            Call(so, hooks.Awake);
            Call(so, hooks.OnEnable);
        }

        internal static void DestroyScriptable(ScriptableObject so, bool callbacks)
        {
            if (callbacks && so.awoken)
            {
                Hooks hooks = Hooks.Of(so.GetType());
                Call(so, hooks.OnDisable);
                Call(so, hooks.OnDestroy);
            }
            so.destroyed = true;
        }

        internal static void DestroyComponent(Component component, bool callbacks)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (callbacks)
                {
                    Disable(behaviour);
                    if (behaviour.awoken)
                    {
                        Call(behaviour, Hooks.Of(behaviour.GetType()).OnDestroy);
                    }
                }
                Coroutines.StopAll(behaviour);
            }
            if (!ReferenceEquals(component.m_GameObject, null))
            {
                component.m_GameObject.components.Remove(component);
            }
            component.destroyed = true;
        }

        internal static void DestroyGameObject(GameObject go, bool callbacks)
        {
            if (go.destroyed || go.beingDestroyed)
            {
                return;
            }
            MarkBeingDestroyed(go);
            if (callbacks)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                CallOnDestroy(go);
            }
            Transform t = go.m_Transform;
            if (ReferenceEquals(t.m_Parent, null))
            {
                EngineLoop.roots.Remove(t);
            }
            else
            {
                t.m_Parent.children.Remove(t);
            }
            MarkDestroyed(go);
        }

        private static void MarkBeingDestroyed(GameObject go)
        {
            go.beingDestroyed = true;
            foreach (Transform child in go.m_Transform.children)
            {
                MarkBeingDestroyed(child.m_GameObject);
            }
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken && !behaviour.destroyed)
                {
                    Call(behaviour, Hooks.Of(behaviour.GetType()).OnDestroy);
                }
            }
            foreach (Transform child in go.m_Transform.children.ToArray())
            {
                CallOnDestroy(child.m_GameObject);
            }
        }

        internal static void MarkDestroyed(GameObject go)
        {
            foreach (Component component in go.components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    Coroutines.StopAll(behaviour);
                }
                component.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.m_Transform.children)
            {
                MarkDestroyed(child.m_GameObject);
            }
        }
    }
}
