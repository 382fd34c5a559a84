// Stand-in for Unity's Physics, Collider, MeshCollider, WheelCollider, Rigidbody, ForceMode and PhysicMaterial.
// Every collider is an axis-aligned box: a unit cube put through its transform (position, rotation, scale).
// Ray and sphere casts and sphere overlaps test those boxes, honouring layer masks; each frame, boxes that start
// or stop overlapping where one of them is a trigger get OnTriggerEnter / OnTriggerExit on both objects' scripts.
// Rigidbody keeps its state; nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        // Saved with the scene, as Unity's collider keeps its Is Trigger box.
        [SerializeField]
        private bool m_IsTrigger;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public PhysicMaterial sharedMaterial { get; set; }

        public Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.LocalToWorld;
                Vector3 extents = new Vector3(
                    0.5f * (System.Math.Abs(m.m00) + System.Math.Abs(m.m01) + System.Math.Abs(m.m02)),
                    0.5f * (System.Math.Abs(m.m10) + System.Math.Abs(m.m11) + System.Math.Abs(m.m12)),
                    0.5f * (System.Math.Abs(m.m20) + System.Math.Abs(m.m21) + System.Math.Abs(m.m22)));
                return new Bounds(m.MultiplyPoint3x4(Vector3.zero), extents * 2f);
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (bounds.IntersectRay(ray.origin, ray.direction, out float distance, out Vector3 normal) && distance <= maxDistance)
            {
                hitInfo = new RaycastHit(this, ray.origin + ray.direction * distance, normal, distance);
                return true;
            }
            return false;
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }

        public Mesh sharedMesh { get; set; }
    }

    public class WheelCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        internal Vector3 angularVelocity;

        public bool freezeRotation { get; set; }

        // Kept as state only: the torque's change of angular velocity (mass and inertia taken as 1).
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (freezeRotation)
            {
                return;
            }
            float step = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.s_FixedDeltaTime : 1f;
            angularVelocity = angularVelocity + torque * step;
        }
    }

    public static class Physics
    {
        private static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in ActiveColliders(layerMask))
            {
                Vector3 closest = collider.bounds.ClosestPoint(position);
                if ((closest - position).SqrMagnitude <= radius * radius)
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        // The nearest box hit by a ray (radius 0) or by a sphere swept along it (the box grown by the radius).
        private static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir.SqrMagnitude < 1e-12f)
            {
                return false;
            }
            bool hit = false;
            float best = maxDistance;
            foreach (Collider collider in ActiveColliders(layerMask))
            {
                Bounds box = collider.bounds;
                box.m_Extents = box.m_Extents + new Vector3(radius, radius, radius);
                if (box.IntersectRay(origin, dir, out float distance, out Vector3 normal) && distance <= best)
                {
                    best = distance;
                    hit = true;
                    hitInfo = new RaycastHit(collider, origin + dir * distance - normal * radius, normal, distance);
                }
            }
            return hit;
        }

        internal static List<Collider> ActiveColliders(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components)
                {
                    if (component is Collider collider && !collider.destroyed)
                    {
                        result.Add(collider);
                    }
                }
            }
            return result;
        }

        internal static void UpdateTriggers()
        {
            List<Collider> colliders = ActiveColliders(~0);
            if (touching.Count == 0 && !colliders.Exists(c => c.isTrigger))
            {
                return;
            }
            Dictionary<(int, int), (Collider, Collider)> now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && !ReferenceEquals(a.m_GameObject, b.m_GameObject) && a.bounds.Intersects(b.bounds))
                    {
                        now[a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId)] = (a, b);
                    }
                }
            }
            Dictionary<(int, int), (Collider, Collider)> before = touching;
            touching = now;
            foreach (KeyValuePair<(int, int), (Collider, Collider)> pair in now)
            {
                if (!before.ContainsKey(pair.Key))
                {
                    Send(pair.Value.Item1, pair.Value.Item2, true);
                    Send(pair.Value.Item2, pair.Value.Item1, true);
                }
            }
            foreach (KeyValuePair<(int, int), (Collider, Collider)> pair in before)
            {
                // A pair that ended because one side was destroyed or deactivated gets no exit, as in Unity.
                (Collider a, Collider b) = pair.Value;
                if (!now.ContainsKey(pair.Key) && IsLive(a) && IsLive(b))
                {
                    Send(a, b, false);
                    Send(b, a, false);
                }
            }
        }

        private static bool IsLive(Collider collider)
        {
            return !Object.IsNull(collider) && collider.m_GameObject.activeInHierarchy;
        }

        private static void Send(Collider receiver, Collider other, bool enter)
        {
            if (Object.IsNull(receiver))
            {
                return;
            }
            foreach (Component component in receiver.m_GameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken && !behaviour.destroyed)
                {
                    Hooks hooks = Hooks.Of(behaviour.GetType());
                    Lifecycle.Call(behaviour, enter ? hooks.OnTriggerEnter : hooks.OnTriggerExit, other);
                }
            }
        }

        internal static void Reset()
        {
            touching = new Dictionary<(int, int), (Collider, Collider)>();
        }
    }
}
