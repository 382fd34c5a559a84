/*
 * Read-only serializable condition made of a target, a statistic parameter and a required value,
 * all set through serialized fields and exposed by getters.
 */
namespace RENRELOR
{
    using UnityEngine;
    [System.Serializable]
    public class Condition : ICondition
    {
        [SerializeField]
        private ConditionTarget target;
        [SerializeField]
        private StatisticParameter type = StatisticParameter.None;
        [SerializeField]
        private int value = -1;
        public StatisticParameter Parameter
        {
            get
            {
                return type;
            }
        }
        public int Value
        {
            get
            {
                return value;
            }
        }
        public ConditionTarget Target
        {
            get
            {
                return target;
            }
        }
        public Clamper Progress
        {
            // Progress is not cached: each read asks the statistics service, passing this
            // condition itself, so the result tracks the current statistics.
            get { return StaticType.Statistics.Instance<IStatistics>().GetProgress(this); }
        }
    }
}
