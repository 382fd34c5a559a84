/*
 * Hit statistic that adds a shell ID to the source and victim recorded by StatisticItemTarget.
 * AdditionalInfo shows the victim's hangar unit name and the shell.
 */
using UnityEngine;

namespace RENRELOR
{
    public class StatisticItemHit : StatisticItemTarget
    {
        #region Properties

        public int ConsumableID
        {
            get;
            private set;
        }

        public int CritZoneID
        {
            get;
            private set;
        }

        public int VictimID
        {
            get { return victimId; }
        }

        public override string AdditionalInfo
        {
            get
            {
                // A victim ID of -1 skips the lookup and prints "NULL" for the name.
                var unitAsset = victimId != -1 ? StaticContainer.MainData.GetUnitHangar(victimId) : null;

                return string.Format("{0}; Shell: {1}", unitAsset != null ? unitAsset.Name : "NULL", ConsumableID);
            }
        }

        #endregion

        #region Methods

        public override void Init(StatisticParameter parameter, params object[] parameters)
        {
            // Passes Get<int>(0), Get<int>(1) and Get<int>(2) as source, victim and shell, and
            // Get<float>(0) as the value.
            Init(parameters.Get<int>(0), parameters.Get<int>(1), parameter, parameters.Get<float>(0), parameters.Get<int>(2));
        }

        protected virtual void Init(int unitId, int victimId, StatisticParameter parameter, float value, int consumableId)
        {
            Init(unitId, victimId, parameter, value);
            this.ConsumableID = consumableId;

            // CritZoneID is always -1 after Init.
            CritZoneID = -1;
        }

        #endregion
    }
}
