/*
 * One battle statistic event: a parameter kind, a numeric value, the source unit and the game time
 * it was recorded. Subclasses fill it through Init with a params object array and override Type
 * and AdditionalInfo. The name field is the display text returned by ToString. Accuracy values are
 * stored as fractions and shown as percentages.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class StatisticItem : IStatisticItem, IUIStatItem
    {
        #region Fields

        protected float value = 0f;
        protected float time = 0f;
        [SerializeField]
        protected string name = "Item 0";
        protected StatisticParameter parameter = StatisticParameter.None;
        protected int unitId = -1;

        #endregion

        #region Constructors

        public StatisticItem(StatisticParameter _parameter, float _value)
        {
            this.parameter = _parameter;
            // Parameter is assigned first so the Value setter knows whether to apply the Accuracy
            // scaling.
            this.Value = _value;
        }

        public StatisticItem()
        {
        }

        #endregion

        #region Properties

        public virtual StatisticItemType Type
        {
            get { return StatisticItemType.None; }
        }

        public string Postfix
        {
            get
            {
                string result = string.Empty;
                switch (parameter)
                {
                    case StatisticParameter.Accuracy:
                        result = "%";
                        break;
                    case StatisticParameter.Credits:
                        result = "$";
                        break;
                }
                return result;
            }
        }

        public int UnitID
        {
            get
            {
                return unitId;
            }
            set
            {
                unitId = value;
            }
        }

        public StatisticParameter Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        }

        /// <summary>
        /// The cast truncates toward zero, so 49.9 gives 49.
        /// </summary>
        public int ValueInt
        {
            get { return (int)Value; }
        }

        public float Value
        {
            get
            {
                // For Accuracy, a stored 0.75 reads as 75 and setting 75 stores 0.75. Other
                // parameters pass through unchanged.
                return parameter != StatisticParameter.Accuracy ? value : value * 100f;
            }
            set
            {
                this.value = parameter != StatisticParameter.Accuracy ? value : value / 100f;
            }
        }

        public float Time
        {
            get { return time; }
        }

        public virtual string AdditionalInfo
        {
            get { return "NULL"; }
        }

        #endregion

        #region Methods

        public virtual void Init(StatisticParameter parameter, params object[] parameters)
        {
            Init(parameters.Get<int>(0), parameter, parameters.Get<float>(0));
        }

        protected virtual void Init(int unitId, StatisticParameter parameter, float value)
        {
            // Fully qualified because this class has its own Time property. The game time is
            // passed through Round(2).
            time = UnityEngine.Time.time.Round(2);
            name = "[" + time + "] " + parameter.ToString() + ": " + value + "; From: " + unitId;
            this.parameter = parameter;
            // Assigned to the field directly, bypassing the Accuracy scaling, so an Accuracy value
            // of 0.5 passed here reads back as 50.
            this.value = value;
            this.unitId = unitId;
        }

        public override string ToString()
        {
            return name;
        }

        #endregion
    }
}
