/*
 * Marks a point in the scene for the battle tutorial. On Start it registers itself with the
 * tutorial service and may then hide its GameObject, and Complete may hide it again. To the
 * indicator system it always reports a common, visible, locally owned marker at its own position.
 */
using UnityEngine;

namespace RENRELOR
{
    public class TutorialTarget : MonoBehaviour, ITutorialTarget, IIndicator
    {
        [SerializeField] private Transform root;
        [SerializeField] private bool disableOnStart;
        [SerializeField] private bool disableOnComplete;
        [SerializeField] private int id = -1;

        public int ID => id;
        public Transform Root
        {
            get
            {
                if (root == null)
                {
                    // If no root is assigned, this finds the object's own Transform, because
                    // GetComponentInChildren checks the object itself first. The result is cached
                    // in root.
                    root = GetComponentInChildren<Transform>();
                }

                return root;
            }
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        private void Start()
        {
            // The target registers before it can be hidden, so the tutorial still knows about a
            // target that is disabled on start.
            StaticType.BattleTutorial.Instance<IBattleTutorial>().AddTutorialTarget(this);
            if (disableOnStart)
            {
                SetActive(false);
            }
        }

        public void Complete()
        {
            if (disableOnComplete)
            {
                SetActive(false);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireCube(transform.position + Vector3.up * 5, new Vector3(3, 10, 3));
        }

        #region IIndicator

        public TypeMapIndicator CurrentTypeMapIndicator => TypeMapIndicator.Common;
        public bool IsHidden => false;
        public bool IsMine => true;
        public Vector3 Position => transform.position;

        #endregion
    }
}
