/*
 * Spawns a chosen effect at each of a list of anchor transforms through
 * StaticContainer.Effects.Play. In reusable mode, the first Play call creates one instance per
 * point, parents it and remembers its ParticleSystem. Every later call only starts or stops those
 * remembered systems. Otherwise, each call spawns a new, untracked set of instances, optionally
 * parented to their points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class EffectPositioner
    {
        #region Fields

        [SerializeField]
        private string name = "Effect 1";
        [SerializeField]
        private EffectSelector effect;
        [SerializeField]
        private bool setParent;
        [SerializeField]
        private List<Transform> points;
        [SerializeField]
        private bool multiUsable;
        /// <summary>
        /// These stay null until the first reusable Play call, and a non-null list is what marks
        /// the instances as already spawned.
        /// </summary>
        private List<Transform> effects;
        private List<ParticleSystem> particleSystems;

        #endregion

        #region Properties

        public EffectSelector Effect
        {
            get
            {
                return effect;
            }
        }

        public List<Transform> Points
        {
            get
            {
                return points;
            }
        }

        #endregion

        #region Methods

        public void Play(bool val = true)
        {
            if (multiUsable)
            {
                if (effects == null)
                {
                    // Both lists are created before the loop, so if a spawn fails and the method
                    // returns, later calls skip spawning and toggle only the systems gathered so
                    // far.
                    effects = new List<Transform>();
                    particleSystems = new List<ParticleSystem>();
                    for (int i = 0; i < Points.Count; i++)
                    {
                        var effect = StaticContainer.Effects.Play(this.effect.ID, Points[i].position, Points[i].rotation);
                        if (effect == null)
                        {
                            Debug.LogError("Не найден эффект: " + this.effect.ID);
                            return;
                        }
                        effect.SetParent(Points[i]);
                        // SetParent keeps the world position, so the local position is zeroed to
                        // pin the instance exactly on its point.
                        effect.localPosition = Vector3.zero;
                        effects.Add(effect);

                        var ps = effect.GetComponent<ParticleSystem>();
                        if (ps != null)
                        {
                            particleSystems.Add(ps);
                        }
                    }
                }

                for (int i = 0; i < particleSystems.Count; i++)
                {
                    // Systems already in the requested state are left alone, so repeated calls
                    // with the same val do nothing to them.
                    if (val == particleSystems[i].isPlaying)
                        continue;

                    if (val)
                    {
                        particleSystems[i].Play(true);
                    }
                    else
                    {
                        particleSystems[i].Stop(true);
                    }
                }
            }
            else
            {
                // In this branch val is not read: every call spawns a fresh instance per point,
                // and a point whose spawn returns null is skipped without a log.
                for (int i = 0; i < Points.Count; i++)
                {
                    Transform effect = StaticContainer.Effects.Play(this.effect.ID, Points[i].position, Points[i].rotation);
                    if (effect == null)
                    {
                        continue;
                    }
                    if (setParent)
                    {
                        effect.SetParent(Points[i]);
                    }
                }
            }
        }

        #endregion
    }
}
