// The log of a scene played by name at the start (dotnet run --project host -- <SceneName>): once a second of game
// time it writes what the scene's parts have computed since the last time: each of the scene's objects whose place,
// turn, shown state, children, switched-off components or animator parameters changed (or that is gone), the time
// scale and the frame's instanced draws when they changed.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host
{
    public class SceneLog : MonoBehaviour
    {
        private readonly List<Transform> roots = new List<Transform>();
        private readonly Dictionary<Transform, string> last = new Dictionary<Transform, string>();
        private readonly Dictionary<Transform, string> names = new Dictionary<Transform, string>();
        private string lastScale;
        private string lastDraws;
        private float next;

        // The scene's top objects: those at the top now that were not before the scene was loaded.
        public void Watch(IEnumerable<Transform> before)
        {
            roots.AddRange(FindObjectsOfType<Transform>().Where(t => t.parent == null && t != transform).Except(before));
        }

        public static List<Transform> Roots()
        {
            return FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
        }

        private void LateUpdate()
        {
            if (Time.time < next)
            {
                return;
            }
            next = Time.time + 1f;
            foreach (Transform root in roots)
            {
                Report(root);
            }
            string scale = "time scale " + Number(Time.timeScale);
            if (scale != lastScale)
            {
                Debug.Log("[Scene] " + scale);
                lastScale = scale;
            }
            string draws = "instanced draws " + string.Join(", ", Graphics.instancedDraws.Select(d => (d.mesh != null ? d.mesh.name : "mesh") + " x" + d.count));
            if (draws != lastDraws)
            {
                Debug.Log("[Scene] " + draws);
                lastDraws = draws;
            }
        }

        private void Report(Transform part)
        {
            string state;
            if (!names.ContainsKey(part))
            {
                names[part] = part.name;
            }
            if (part == null)
            {
                state = "gone";
            }
            else
            {
                Vector3 p = part.position;
                Vector3 r = part.eulerAngles;
                string off = string.Join(", ", part.GetComponents<Behaviour>().Where(b => !b.enabled).Select(b => b.GetType().Name));
                state = "at (" + Number(p.x) + ", " + Number(p.y) + ", " + Number(p.z) + ") turned (" + Number(r.x) + ", " + Number(r.y) + ", " + Number(r.z) + ")"
                    + (part.gameObject.activeInHierarchy ? "" : " hidden") + (part.childCount > 0 ? " children " + part.childCount : "")
                    + (off.Length > 0 ? " off: " + off : "");
                Animator animator = part.GetComponent<Animator>();
                if (animator != null)
                {
                    state += " animator " + string.Join(" ", animator.parameters.Select(a => a.name + "="
                        + (a.type == AnimatorControllerParameterType.Bool ? animator.GetBool(a.name).ToString() : Number(animator.GetFloat(a.name)))));
                }
            }
            string before;
            if (!last.TryGetValue(part, out before) || before != state)
            {
                if (before != "gone")
                {
                    Debug.Log("[Scene] " + names[part] + " " + state);
                }
                last[part] = state;
            }
            if (part != null)
            {
                for (int i = 0; i < part.childCount; i++)
                {
                    Report(part.GetChild(i));
                }
            }
        }

        private static string Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
