/*
 * Selects an effect by its inherited ID and adds a target field. ToString joins them as the
 * target, a colon and the ID, so ID 5 prints the target's name followed by ": 5".
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class EffectSelector : ResourceSelector
    {
        #region Fields

        [SerializeField]
        private EffectTarget target;

        #endregion

        #region Constructors

        public EffectSelector(int id)
        {
            ID = id;
        }

        public EffectSelector()
        {
        }

        #endregion

        #region Properties

        public EffectTarget Target
        {
            get { return target; }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return target + ": " + id;
        }

        #endregion
    }
}
