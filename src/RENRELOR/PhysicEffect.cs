/*
 * A serialisable torque effect. Apply stops the previous run on the given host and, for a non-zero
 * axis, starts a coroutine that adds torque each physics step for the configured duration. The
 * strength fades as the remaining time shrinks.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class PhysicEffect
    {
        [SerializeField] private PhysicEffectType type;
        [SerializeField] private float duration;
        [SerializeField] private float torque;
        [SerializeField] private ForceMode forceMode = ForceMode.Impulse;
        [SerializeField] private bool debug;
        [SerializeField] private string name = string.Empty;

        /// <summary>
        /// Holds the last coroutine started by Apply. A new Apply stops it first, so repeated
        /// triggers restart the effect rather than stacking it.
        /// </summary>
        private Coroutine torqueRoutine;

        public PhysicEffectType Type { get { return type; } }

        public void Apply(MonoBehaviour obj, Rigidbody rigidbody, Vector3 axis)
        {
            if (torqueRoutine != null)
            {
                obj.StopCoroutine(torqueRoutine);
            }

            if (debug)
            {
                Debug.LogWarningFormat(rigidbody, "'{0}' - Apply '{1}'! Time: '{2}'; Dir: '{3}'; Force: '{4}'", rigidbody.name, type, duration, axis, torque);
            }

            // A zero axis leaves the effect stopped, so this call only cancels the running torque.
            if (axis != Vector3.zero)
            {
                torqueRoutine = obj.StartCoroutine(TorqueForce(rigidbody, axis));
            }
        }

        IEnumerator TorqueForce(Rigidbody rigidbody, Vector3 axis)
        {
            // Counts down a local copy, so the serialised duration stays unchanged for the next
            // run.
            var duration = this.duration;

            if (debug)
            {
                Debug.LogWarningFormat(rigidbody, "'{0}' - TorqueForce '{1}'! Time: '{2}'; Dir: '{3}'; Force: '{4}'", rigidbody.name, type, duration, axis, torque);
            }

            // The torque is scaled by the time left. With duration 0.1 and fixedDeltaTime 0.02,
            // the factors run 0.08, 0.06, 0.04 and onward toward zero, one per physics step.
            while (duration >= 0)
            {
                duration -= Time.fixedDeltaTime;
                rigidbody.AddTorque(axis * torque * duration, forceMode);
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
