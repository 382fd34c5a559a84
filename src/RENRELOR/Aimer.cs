/*
 * Moves a visible sight point to where the gun is aiming. FixedUpdate casts a ray from the shoot
 * point along its forward axis, up to maxDistance, against a layer mask. It stores the hit point,
 * or the far end of the ray when nothing is hit. Update then eases the Point transform toward that
 * stored position each frame. The class also relays events to a list of subscribers.
 */
namespace RENRELOR
{
    using UnityEngine;
    using System.Collections.Generic;

    public class Aimer : MonoBehaviour, ISight, ISender
    {
        /// <summary>
        /// Visual point
        /// </summary>
        [SerializeField] private Transform point;
        /// <summary>
        /// When no point is assigned, a new GameObject named "Sight" is created on first access and
        /// then reused.
        /// </summary>
        public Transform Point
        {
            get
            {
                if (point == null)
                    point = new GameObject("Sight").transform;
                return point;
            }
        }
        public Vector3 Position
        {
            get
            {
                return Point.position;
            }
            private set
            {
                // Vector3.Lerp clamps its factor to 1. With lerpFactor 50, a frame of 0.02 s jumps
                // straight to the target, while a frame of 0.01 s covers half the remaining gap.
                Point.position = Vector3.Lerp(Point.position, value, Time.deltaTime * lerpFactor);
            }
        }

        [SerializeField] private Transform shootPoint;
        public Transform ShootPoint
        {
            get
            {
                // The fallback reads the cannon end from the unit behaviour that Start fetches, so
                // it depends on Start having run first.
                if (shootPoint == null)
                    shootPoint = unitBehavior.TurretController.CannonEnd;
                return shootPoint;
            }
        }

        [SerializeField] private Color color = Color.white;
        public Color ColorSight
        {
            get
            {
                return color;
            }
        }

        [SerializeField] private float percent = 1;
        public float Percent
        {
            get
            {
                return percent;
            }
        }

        private IUnitBehaviour unitBehavior;
        private List<ISubscriber> subscribers;
        [SerializeField] private float maxDistance = 500;
        [SerializeField] private LayerMask mask = 0;
        [SerializeField] private float lerpFactor = 50;
        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();
        Vector3 hitPoint = new Vector3();



        public string Description
        {
            get { return "[Aimer] " + name; }
            set { name = value; }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        /// <summary>
        /// Adding the same subscriber twice has no effect, so each subscriber receives an event
        /// only once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }

        int frame = 2;

        public void Reaction(Message message, params System.Object[] parameters)
        {
            if (message != Message.CameraChangedPoint)
                return;
        }

        void Start()
        {
            unitBehavior = GetComponent<IUnitBehaviour>();
            // A mask of 0 in the inspector means the main camera's mask is used.
            if (mask == 0)
                mask = StaticContainer.MainCamera.Mask;
        }

        private void Update()
        {
            Position = hitPoint;
        }

        private void FixedUpdate()
        {
            ray.origin = ShootPoint.position;
            ray.direction = ShootPoint.forward;
            // The far end of the ray is the default, so when nothing is hit the sight sits
            // maxDistance ahead of the shoot point.
            hitPoint = ray.origin + ray.direction * maxDistance;
            if (Physics.Raycast(ray, out hit, maxDistance, mask.value))
                hitPoint = hit.point;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = color;
            Gizmos.DrawWireSphere(Point.position, 0.5f);
            Debug.DrawLine(ray.origin, Point.position, color);
        }
    }
}
