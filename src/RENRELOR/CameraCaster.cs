/*
 * Holds per-state camera settings and works out how far a camera must be pulled in toward its
 * root. Cast sphere-casts from a point above the root toward the camera and returns an intrusion
 * distance. That distance jumps straight to the new value on a hit and otherwise decays smoothly
 * back to zero.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class CameraStateSettings
    {
        [SerializeField]
        private string name = "Default";
        [SerializeField]
        private CameraState state = CameraState.Default;
        [SerializeField]
        private Vector2 controlSensitivity = new Vector2(75f, 50);
        [SerializeField]
        private float fov = 60;
        [SerializeField]
        private LayerMask mask;
        [SerializeField]
        private float defaultRoll = 7;

        public float DefaultRoll { get { return defaultRoll; } }
        public LayerMask Mask { get { return mask; } }

        public CameraState State { get { return state; } }
        public Vector2 ControlSensitivity { get { return controlSensitivity; } }
        public float SensitivityX
        {
            get { return controlSensitivity.x; }
            set { controlSensitivity.x = value; }
        }
        public float FOV { get { return fov; } }
    }

    [Serializable]
    public class CameraCaster
    {
        [SerializeField]
        private Transform transform = null;
        [SerializeField]
        private Transform root = null;
        [SerializeField]
        private LayerMask mask = new LayerMask();
        [SerializeField]
        private LayerMask spectatorMask = new LayerMask();
        [SerializeField]
        private float radius = 1;

        private float castDistance = 0.0f;
        private Collider[] colliders = null;
        private float distance = 0;

        private Ray ray = new Ray();
        private RaycastHit hit = new RaycastHit();
        private Vector3 rootCastPoint = new Vector3();

        public float Cast(float axisX, float distance, bool spectator)
        {
            if (this.transform == null)
                return 0;

            this.distance = distance;

            float targetDistance = Vector3.Distance(root.position, transform.position);

            // The start point is the root raised by radius plus 0.5, so a radius of 1 lifts it 1.5
            // units.
            rootCastPoint = root.position + Vector3.up * (radius + 0.5f); //Чуть выше камеры.

            // The layer mask depends on spectator. On a hit, the return value is the part of the
            // cast distance that the obstacle cuts off, e.g. a distance of 10 with a hit at 4
            // returns 6, and that value is stored for the decay below.
            if (Physics.SphereCast(rootCastPoint, radius, transform.position - rootCastPoint, out hit, distance, (int)(spectator == false ? mask : spectatorMask)))
                return castDistance = distance - hit.distance;

            // Without a hit, the stored value shrinks by 10 units per second and is clamped at 0,
            // so the camera eases back out instead of jumping.
            castDistance = castDistance - Time.deltaTime * 10;

            if (castDistance < 0)
                castDistance = 0;

            return castDistance;
        }

        public void Draw()
        {
        }
    }
}
