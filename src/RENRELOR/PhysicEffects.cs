/*
 * Turns unit and weapon messages into torques that rock the body. On Start it subscribes to the
 * unit and its weapon. Reaction then maps hits, shots, movement and steering changes to the
 * PhysicEffect of the matching type, working out an axis from the unit's orientation. Effects are
 * looked up through a dictionary built lazily from the serialised array, and each one runs its
 * coroutine on this component against the assigned rigidbody.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class PhysicEffects : MonoBehaviour, ISubscriber
    {
        /// <summary>
        /// Passed to every effect's Apply; the public Rigidbody property can replace it.
        /// </summary>
        [SerializeField] private Rigidbody rigidbody;
        [SerializeField] private Transform turret;
        [SerializeField] private PhysicEffect[] effects;
        private IUnitBehaviour unit;

        private Coroutine accelerationTorqueRoutine;
        private Coroutine steeringTorqueRoutine;

        private Dictionary<PhysicEffectType, PhysicEffect> effectsDictionary;

        /// <summary>
        /// Built on first access. If two array entries share a type, the later one wins.
        /// </summary>
        private Dictionary<PhysicEffectType, PhysicEffect> EffectsDictionary
        {
            get
            {
                if (effectsDictionary == null)
                {
                    effectsDictionary = new Dictionary<PhysicEffectType, PhysicEffect>();

                    for (int i = 0; i < effects.Length; i++)
                    {
                        effectsDictionary[effects[i].Type] = effects[i];
                    }
                }

                return effectsDictionary;
            }
        }

        public Rigidbody Rigidbody
        {
            get { return rigidbody; }
            set { rigidbody = value; }
        }

        public Transform Turret
        {
            get
            {
                if (turret == null)
                {
                    // Without an assigned turret, it searches for a child named Turret, then
                    // Body/Turret, and caches whatever it finds in the field.
                    turret = transform.Find("Turret") ?? transform.Find("Body/Turret");
                }

                return turret;
            }
        }

        private IUnitBehaviour Unit
        {
            get
            {
                if (unit == null)
                {
                    unit = GetComponent<IUnitBehaviour>();
                }

                return unit;
            }
        }

        public string Description
        {
            get { return "[PhysicEffects] " + this.name; }
            set { this.name = value; }
        }
        
        public void Reaction(Message message, params object[] parameters)
        {
            PhysicEffect effect = null;

            switch (message)
            {
                case Message.Hit:
                    // Unit-to-hit-point direction. Crossing it with the unit's up gives an axis at
                    // right angles to both, which the effect spins the body around.
                    var pos = (parameters.Get<Vector3>(0) - transform.position).normalized;

                    if (EffectsDictionary.TryGetValue(PhysicEffectType.Hit, out effect))
                    {
                        effect.Apply(this, rigidbody, Vector3.Cross(pos, transform.up));
                    }
                    break;

                case Message.WeaponUsed:
                    if (EffectsDictionary.TryGetValue(PhysicEffectType.Shot, out effect))
                    {
                        // The axis is perpendicular to the turret's facing, so the shot's kick
                        // follows where the turret points.
                        effect.Apply(this, rigidbody, Vector3.Cross(Turret.forward, transform.up));
                    }
                    break;

                case Message.MoveStateChange:
                    if (EffectsDictionary.TryGetValue(PhysicEffectType.Acceleration, out effect))
                    {
                        // The scale is 0.7 when the bool parameter is true, otherwise 1, times the
                        // int parameter. True with 2 gives 1.4; an int of 0 gives a zero axis, so
                        // Apply only stops the running effect. Crossing forward with up gives an
                        // axis along the unit's left side.
                        effect.Apply(this, rigidbody, (parameters.Get<bool>(0) ? 0.7f : 1) * parameters.Get<int>(0) * Vector3.Cross(transform.forward, transform.up));
                    }
                    break;

                case Message.SteerStateChange:
                    if (EffectsDictionary.TryGetValue(PhysicEffectType.Steering, out effect))
                    {
                        // Crossing right with up gives an axis along the unit's forward. It is
                        // scaled by the float times the int parameter, and a zero product likewise
                        // only stops the running effect.
                        effect.Apply(this, rigidbody, parameters.Get<float>(0) * parameters.Get<int>(0) * Vector3.Cross(transform.right, transform.up));
                    }
                    break;
            }
        }

        private void Start()
        {
            // Needs the unit component on the same GameObject and its Weapon to exist at Start.
            // Both are subscribed so their messages reach Reaction.
            Unit.Weapon.AddSubscriber(this);
            Unit.AddSubscriber(this);
        }

        IEnumerator TorqueForce(float time, int direction, float torque, Vector3 axis)
        {
            while (time > 0)
            {
                time -= Time.fixedDeltaTime;
                rigidbody.AddTorque(axis * torque * direction * time, ForceMode.Impulse);
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
