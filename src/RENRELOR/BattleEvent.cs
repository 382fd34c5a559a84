/*
 * Base for battle events. Init fills each event with an event type, a statistic parameter and the
 * game time. Data exposes these as an int-valued dictionary that subclasses extend with their own
 * keys.
 */
using System.Collections.Generic;

namespace RENRELOR
{
    public abstract class BattleEvent : IBattleEvent
    {
        protected Dictionary<string, object> data = null;
        //----------------------------------------------------//
        protected BattleEvent() { }

        public virtual StatisticParameter Parameter { get; private set; }

        public virtual BattleEventType Type { get; set; }

        public int Time { get; set; }

        public virtual Dictionary<string, object> Data
        {
            get
            {
                // The dictionary is created once and reused, so every read overwrites the same
                // three keys and returns the same instance.
                if (data == null)
                    data = new Dictionary<string, object>();

                data["type"] = (int)Type;
                data["time"] = Time;
                data["parameterId"] = (int)Parameter;

                return data;
            }
        }

        public virtual void Init(params object[] parameters)
        {
            Type = parameters.Get<BattleEventType>(0);
            Parameter = parameters.Get<StatisticParameter>(0);
            // Time.time is truncated to whole seconds, e.g. 12.9 s becomes 12.
            Time = (int)UnityEngine.Time.time;
        }
    }

}
