/*
 * Marks a spot on the map that vehicles can reach. It hides itself when it starts and plays a
 * configured effect at its pivot when applied. It also tests whether a position lies inside its
 * radius and gives the map indicator its position. Callers must show it through SetActive, because
 * Start always leaves it inactive.
 */
namespace RENRELOR
{
    using UnityEngine;

    public class CheckPoint : MonoBehaviour, ICheckPoint, IIndicator
    {
        [SerializeField]
        private int id;

        [SerializeField]
        private Transform effectPivot;

        private Transform transform;

        [SerializeField]
        private float radius = 5f;

        /// <summary>
        /// A negative index means there is no effect, because Apply plays only when the index is
        /// zero or more.
        /// </summary>
        [SerializeField]
        private int effect = -1;

        public int ID
        {
            get
            {
                return this.id;
            }
        }

        public Transform Transform
        {
            get
            {
                // The component is looked up on first use and kept for later calls.
                if (this.transform == null)
                {
                    this.transform = this.GetComponent<Transform>();
                }

                return this.transform;
            }
        }

        private void Start()
        {
            // Without an assigned pivot, effects play at the checkpoint's own position and
            // rotation.
            if (this.effectPivot == null)
            {
                this.effectPivot = this.Transform;
            }

            this.SetActive(false);
        }

        public void SetActive(bool value)
        {
            if (this.gameObject.activeSelf == value)
            {
                return;
            }

            this.gameObject.SetActive(value);
        }

        public void Apply()
        {
            if (this.effect >= 0)
            {
                StaticType.Effects.Instance<IEffects>().Play(this.effect, this.effectPivot.position, this.effectPivot.rotation);
            }
        }

        /// <summary>
        /// The test is strict: with a radius of 5, a vehicle exactly 5 units away is outside and
        /// one 4.9 units away is inside.
        /// </summary>
        public bool Check(Vector3 position)
        {
            return Vector3.Distance(this.Transform.position, position) < this.radius;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(this.Transform.position, this.radius);
        }

        public TypeMapIndicator CurrentTypeMapIndicator
        {
            get
            {
                return TypeMapIndicator.Common;
            }
        }

        /// <summary>
        /// Both setters are private and nothing here assigns them, so IsHidden and IsMine stay
        /// false.
        /// </summary>
        public bool IsHidden { get; private set; }

        public Vector3 Position
        {
            get
            {
                return this.Transform.position;
            }
        }

        public bool IsMine { get; private set; }
    }
}
