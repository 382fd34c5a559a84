/*
 * Kill statistic that adds a damage figure to the source and victim from StatisticItemTarget.
 * AdditionalInfo shows the victim's hangar unit name, or "NULL" when the lookup returns null,
 * followed by the damage.
 */
using UnityEngine;

namespace RENRELOR
{
    public class StatisticItemKill : StatisticItemTarget
    {
        #region Properties

        public override string AdditionalInfo
        {
            get
            {
                var unitAsset = StaticContainer.MainData.GetUnitHangar(victimId);

                return string.Format("{0}; Damage: {1}", unitAsset != null ? unitAsset.Name : "NULL", Damage);
            }
        }

        public int Damage
        {
            get;
            private set;
        }

        public int VictimID
        {
            get { return victimId; }
        }

        #endregion

        #region Methods

        public override void Init(StatisticParameter parameter, params object[] parameters)
        {
            // Get<int>(0), Get<int>(1) and Get<int>(2) become source, victim and damage, and
            // Get<float>(0) becomes the value.
            Init(parameters.Get<int>(0), parameters.Get<int>(1), parameter, parameters.Get<float>(0), parameters.Get<int>(2));
        }

        protected virtual void Init(int unitId, int victimId, StatisticParameter parameter, float value, int damage)
        {
            Init(unitId, victimId, parameter, value);

            this.Damage = damage;
        }

        #endregion
    }
}
