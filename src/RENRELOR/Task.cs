/*
 * Serializable task definition set up in the inspector, with conditions, a reward currency and
 * display fields. Init must be called to choose the main condition, which supplies Progress; until
 * then Progress stays zero. Status is lazy: reading it while the task is InProgress asks the
 * statistics service to check the conditions, and promotes the task to Completed when the result
 * is Completed. A plain getter call can therefore change state.
 */
namespace RENRELOR
{
    using System.Collections.Generic;
    using UnityEngine;
    [System.Serializable]
    public class Task : ITask
    {
        [SerializeField]
        private string name = "new_task";
        [SerializeField]
        private int id = -1;
        /// <summary>
        /// This getter only moves a task from InProgress to Completed. Every other transition has
        /// to go through SetStatus.
        /// </summary>
        public Status Status
        {
            get
            {
                if (status == Status.InProgress && CheckOnComplete())
                {
                    status = Status.Completed;
                }
                return status;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }
        public string[] Descriptions
        {
            get
            {
                return descriptions;
            }
        }
        public int ID
        {
            get
            {
                return id;
            }
        }
        public TaskType Type
        {
            get
            {
                return type;
            }
        }
        public Difficulty Difficulty
        {
            get
            {
                return difficulty;
            }
        }
        public string Icon
        {
            get
            {
                return icon;
            }
        }
        public Clamper Progress
        {
            get
            {
                // mainCondition stays null until Init finds a condition whose Parameter equals
                // mainConditionType, so Progress is Clamper.Zero before Init or when nothing
                // matches.
                if (mainCondition != null)
                {
                    return mainCondition.Progress;
                }
                return Clamper.Zero;
            }
        }

        public CurrencyValue GoldReward { get { return reward[CurrencyType.Gold]; } }
        public CurrencyValue SilverReward { get { return reward[CurrencyType.Silver]; } }
        public CurrencyValue ExpaReward { get { return reward[CurrencyType.Exp]; } }
        [SerializeField]
        private string icon = "No_Icon";
        [SerializeField]
        private Difficulty difficulty;
        [SerializeField]
        private string[] descriptions = new string[0];
        [SerializeField]
        private StatisticParameter mainConditionType = StatisticParameter.None;
        [SerializeField]
        private int needPlayerLevel;
        [SerializeField]
        private Condition[] conditions = new Condition[0];
        [SerializeField]
        private TaskType type;
        [Header("Награды:")]
        [SerializeField]
        private Currency reward;
        /// <summary>
        /// Private and without SerializeField, so Unity does not save it. Each loaded task starts
        /// Unlocked until SetStatus changes it.
        /// </summary>
        private Status status = Status.Unlocked;
        private Condition mainCondition;
        private List<Condition> completedConditions;
        public void Init()
        {
            SetMainCondition();
        }
        public bool CheckOnComplete()
        {
            // All conditions go to the statistics service at once, and the task counts as done
            // only when the returned status is Completed.
            return StaticType.Statistics.Instance<IStatistics>().CheckConditions(conditions) == Status.Completed;
        }
        public void SetStatus(Status val)
        {
            status = val;
        }
        private void SetMainCondition()
        {
            // The loop does not break, so when several conditions share mainConditionType, the
            // last one wins. If none match, mainCondition keeps its earlier value, which is null
            // on the first call.
            for (int i = 0; i < conditions.Length; i++)
            {
                if (conditions[i].Parameter == mainConditionType)
                {
                    mainCondition = conditions[i];
                }
            }
        }
    }
}
