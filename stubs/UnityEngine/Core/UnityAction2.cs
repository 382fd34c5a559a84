// Stand-in for Unity's UnityAction<T0, T1> (UnityEngine.Events): the two-argument callback that
// SceneManager.sceneLoaded carries. (UnityAction and UnityAction<T0> are in Other/Events.cs.)
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
