/*
 * Base for trigger volumes that react only to the local player's collider. OnTriggerEnter looks
 * the entering collider up in the colliders container and calls Apply when the match has IsMine
 * set. Subclasses extend Apply after calling base, which deactivates the object when
 * disableAfterInteract is true.
 */
using UnityEngine;

namespace RENRELOR 
{
	public abstract class ActionTrigger : MonoBehaviour
	{
        [SerializeField]
        protected Message message = Message.None;

        [SerializeField]
        protected bool disableAfterInteract = true;

        [SerializeField]
        protected float timer = 5;

        [SerializeField]
        protected float delay = 0.5f;

        protected virtual void OnTriggerEnter(Collider collider)
		{
			ICollider cl = (RENRELOR.StaticType.CollidersContainer).Instance<ICollidersContainer>().GetCollider(collider);
            if (cl != null && cl.IsMine)
            {
				Apply();
			}
		}

        protected virtual void Apply()
        {
            if(disableAfterInteract)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
