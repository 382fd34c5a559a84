/*
 * Statistic about an action by one unit against another. It adds a victim ID and shows that
 * victim's hangar unit name, or "NULL", as AdditionalInfo.
 */
using UnityEngine;

namespace RENRELOR
{
    public class StatisticItemTarget : StatisticItem
    {
        #region Fields

        /// <summary>
        /// Stays -1 until Init assigns a victim.
        /// </summary>
        protected int victimId = -1;

        #endregion

        #region Properties

        public override StatisticItemType Type
        {
            get { return StatisticItemType.Target; }
        }

        public override string AdditionalInfo
        {
            get
            {
                var unitAsset = StaticContainer.MainData.GetUnitHangar(victimId);

                return unitAsset != null ? unitAsset.Name : "NULL";
            }
        }

        #endregion

        #region Methods

        public override void Init(StatisticParameter parameter, params object[] parameters)
        {
            Init(parameters.Get<int>(0), parameters.Get<int>(1), parameter, parameters.Get<float>(0));
        }

        protected virtual void Init(int unitId, int victimId, StatisticParameter parameter, float value)
        {
            // The value and unit ID go through the base params Init, which sets time, parameter,
            // value and unit from that array. The name is then rebuilt to include the victim.
            base.Init(parameter, value, unitId);

            name = "[" + time + "] " + parameter + ": " + value + "; From: " + unitId + " To " + victimId;
            this.victimId = victimId;
        }

        #endregion
    }
}
