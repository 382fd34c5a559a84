/*
 * Statistic with only a parameter and a value. Init reads one float, leaves UnitID at -1 and
 * builds the name from the time, parameter and value.
 */
using UnityEngine;

namespace RENRELOR
{
    public class StatisticItemSimple : StatisticItem
    {
        #region Properties

        public override StatisticItemType Type
        {
            get { return StatisticItemType.Simple; }
        }

        #endregion

        #region Methods

        public override void Init(StatisticParameter parameter, params object[] parameters)
        {
            Init(parameter, parameters.Get<float>(0));
        }

        private void Init(StatisticParameter parameter, float value)
        {
            time = UnityEngine.Time.time.Round(2);
            name = "[" + time + "] " + parameter.ToString() + ": " + value + ";";
            this.parameter = parameter;
            // Stored raw, bypassing the Accuracy scaling of the Value setter.
            this.value = value;
        }

        #endregion
    }
}
