/*
 * Plays a unit's effect positioners when the unit or its weapon raises EffectRequest. Positioners
 * are grouped by their effect target on first use. Start expects an IUnitBehaviour on the same
 * GameObject, because it subscribes to both that unit and its weapon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR {
    public class EffectsSettingsSimple : MonoBehaviour, IEffectsSettings {

        public string Description { get { return "[EffectsSettingsSimple] " + name; } set { name = value; } }

        [SerializeField]
        EffectPositioner[] effects;

        /// <summary>
        /// Built once, keyed by the integer value of each positioner's effect target. A positioner
        /// with no points gets this object's transform added to its own Points list, so it always
        /// has at least one place to play.
        /// </summary>
        Dictionary<int, List<EffectPositioner>> dictionary;
        Dictionary<int, List<EffectPositioner>> Dictionary {
            get {
                if (dictionary == null) {
                    dictionary = new Dictionary<int, List<EffectPositioner>>();
                    for (int i = 0; i < effects.Length; i++) {
                        var effect = effects[i];
                        if (effect.Points.Count == 0) {
                            effect.Points.Add(transform);
                        }
                        List<EffectPositioner> curValue = null;
                        if (!dictionary.TryGetValue((int)effect.Effect.Target, out curValue)) {
                            curValue = new List<EffectPositioner>();
                            dictionary[(int)effect.Effect.Target] = curValue;
                        }
                        curValue.Add(effects[i]);
                    }
                }
                return dictionary;
            }
        }

        IUnitBehaviour unit;
        /// <summary>
        /// Caches the GetComponent lookup on first use.
        /// </summary>
        IUnitBehaviour Unit
        {
            get
            {
                if (unit == null)
                {
                    unit = this.GetComponent<IUnitBehaviour>();
                }
                return unit;
            }
        }

        private void Start()
        {
            Unit.AddSubscriber(this);
            Unit.Weapon.AddSubscriber(this);
        }

        public void Reaction(Message message, params object[] parameters) {

            switch (message) {
                case Message.EffectRequest:
                    List<EffectPositioner> value = null;
                    // Reads the requested target and a flag that is passed to every positioner for
                    // that target. A target with no positioners is ignored.
                    EffectTarget target = parameters.Get<EffectTarget>(0);

                    if (!Dictionary.TryGetValue((int)target, out value)) {
                        return;
                    }

                    for (int i = 0; i < value.Count; i++) {
                        value[i].Play(parameters.Get<bool>(0));
                    }
                    break;
            }
        }


    }
}
