/*
 * When triggered, runs base.Apply, then sends the trigger message to the trigger system with the
 * look target, move target, timer, delay and focus speed in that order.
 */
using UnityEngine;

namespace RENRELOR {
    public class ActionTriggerCamera : ActionTrigger {
        [SerializeField]
        Transform moveTarget;

        [SerializeField]
        Transform lookTarget;

        [SerializeField]
        float focusSpeed = 3;

        protected override void Apply()
        {
            base.Apply();

			RENRELOR.StaticType.TriggerSystem.Instance<ITriggerSystem>().TriggerApplied(message, lookTarget, moveTarget, timer, delay, focusSpeed);			
        }
    }
}
