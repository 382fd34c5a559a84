// Stand-in for Unity's SceneManagement (SceneManager, Scene, LoadSceneMode): loading a scene destroys the root
// objects not kept by DontDestroyOnLoad, asks the host to build the scene (EngineLoop.BuildScene), makes it the
// active scene and raises sceneLoaded. LoadSceneAsync does this at the start of the next frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal string m_Name;

        public string name { get { return m_Name ?? string.Empty; } }
    }

    public static class SceneManager
    {
        private static Scene s_Active;
        private static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
            return operation;
        }

        internal static void RunPendingLoads()
        {
            if (pending.Count == 0)
            {
                return;
            }
            KeyValuePair<string, AsyncOperation>[] loads = pending.ToArray();
            pending.Clear();
            foreach (KeyValuePair<string, AsyncOperation> load in loads)
            {
                LoadNow(load.Key);
                load.Value.Complete();
            }
        }

        private static void LoadNow(string sceneName)
        {
            foreach (Transform root in EngineLoop.roots.ToArray())
            {
                GameObject go = root.m_GameObject;
                if (!go.dontDestroyOnLoad && !go.destroyed)
                {
                    Lifecycle.DestroyGameObject(go, true);
                }
            }
            s_Active = new Scene { m_Name = sceneName };
            Time.s_TimeSinceLevelLoad = 0f;
            try
            {
                EngineLoop.BuildScene?.Invoke(sceneName);
            }
            catch (System.Exception e)
            {
                Debug.LogExceptionInternal(e, null);
            }
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(s_Active, LoadSceneMode.Single);
                }
                catch (System.Exception e)
                {
                    Debug.LogExceptionInternal(e, handler.Target as Object);
                }
            }
        }

        internal static void Reset()
        {
            s_Active = default(Scene);
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
