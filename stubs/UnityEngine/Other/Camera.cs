// Stand-in for Unity's Camera (state plus a pinhole projection from its transform onto
// Screen.width x Screen.height), Canvas and CanvasGroup. Nothing is rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        /// <summary>Raised for each active, enabled camera after LateUpdate, where Unity renders (nothing is drawn).</summary>
        public static CameraCallback onPreCull;

        private float m_FieldOfView = 60f;

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float farClipPlane { get; set; } = 1000f;

        public int cullingMask { get; set; } = -1;

        /// <summary>The first active, enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Pixel coordinates (origin bottom-left) of a world point seen by a perspective camera at this
        /// transform, with fieldOfView as the vertical angle; z is the distance along the view axis.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = local.z;
            float divisor = Math.Abs(depth) < 1e-6f ? 1e-6f : depth;
            float halfHeight = Screen.height * 0.5f;
            float focal = halfHeight / (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
            float x = Screen.width * 0.5f + local.x / divisor * focal;
            float y = halfHeight + local.y / divisor * focal;
            return new Vector3(x, y, depth);
        }
    }

    public class Canvas : Behaviour
    {
        /// <summary>Layout is not computed here; text measures on demand, so nothing to do.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        /// <summary>False: PointerInput does not reach objects under this group.</summary>
        public bool blocksRaycasts { get; set; } = true;
    }
}
