/*
 * Shot statistic that records the shell and damage along with the firing unit, and puts both into
 * its name and AdditionalInfo.
 */
using UnityEngine;

namespace RENRELOR
{
    public class StatisticItemShot : StatisticItemSelf
    {
        #region Properties

        public int ConsumableID
        {
            get;
            private set;
        }

        public int Damage
        {
            get;
            private set;
        }

        public override void Init(StatisticParameter parameter, params object[] parameters)
        {
            // Get<int>(0) is the unit, Get<int>(1) the shell, Get<int>(2) the damage and
            // Get<float>(0) the value.
            Init(parameters.Get<int>(0), parameter, parameters.Get<float>(0), parameters.Get<int>(1), parameters.Get<int>(2));
        }

        private void Init(int unitId, StatisticParameter parameter, float value, int consumableId, int damage)
        {
            // This runs first so that time is set before the richer name below replaces the one
            // the base wrote.
            base.Init(unitId, parameter, value);

            name = string.Format("[{0}] {1}: {2}; Shell: {3}; Damage: {4}", time, parameter, value, consumableId, damage);
            this.ConsumableID = consumableId;
            this.Damage = damage;
        }

        public override string AdditionalInfo
        {
            get
            {
                return string.Format("Shell:{0}; Damage:{1}", ConsumableID, Damage);
            }
        }

        #endregion
    }
}
