/*
 * Statistic that applies to no particular unit. Init takes only the parameter and a float value,
 * leaves UnitID at -1 and ends the name with "For all!".
 */
using UnityEngine;

namespace RENRELOR
{
    public class StatisticItemEmpty : StatisticItem
    {
        #region Properties

        public override StatisticItemType Type
        {
            get { return StatisticItemType.Empty; }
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
            name = "[" + time + "] " + parameter.ToString() + ": " + value + "; For all!";
            this.parameter = parameter;
            // Stored raw, without the Accuracy scaling that the Value setter applies.
            this.value = value;
        }

        #endregion
    }
}
