/*
 * Concrete battle events. Each event with extra fields reads them from the argument list in Init
 * after the base has set type, parameter and time. It then adds them under fixed string keys on
 * top of the base entries whenever Data is read. The remaining events add nothing to the base and
 * differ only in class, which the factory picks by event type.
 */
using System.Collections.Generic;

namespace RENRELOR
{
    public class UseConsumableBattleEvent : BattleEvent
    {
        private int unitId;
        private int consumableId;
        //------------------------------------//
        public UseConsumableBattleEvent()
        {
        }
        
        public override Dictionary<string, object> Data
        {
            get
            {
                // base.Data returns the shared dictionary, so these keys are rewritten on every
                // read alongside type, time and parameterId.
                var data = base.Data;

                data["unitId"] = unitId;
                data["consumableId"] = consumableId;

                return data;
            }
        }

        public override void Init(params object[] parameters)
        {
            base.Init(parameters);

            // Fields are read by position, unit id at 0 and consumable id at 1, so callers must
            // build the argument list in this order.
            unitId = parameters.Get<int>(0);
            consumableId = parameters.Get<int>(1);
        }
    }

    public class ShotBattleEvent : BattleEvent
    {
        private int unitId;
        private int consumableId;
        private int damage;
        //------------------------------------//
        public ShotBattleEvent()
        {
        }

        public override Dictionary<string, object> Data
        {
            get
            {
                var data = base.Data;

                data["unitId"] = unitId;
                data["consumableId"] = consumableId;
                data["damage"] = damage;

                return data;
            }
        }

        public override void Init(params object[] parameters)
        {
            base.Init(parameters);

            // Positions 0, 1 and 2 give the unit, consumable and damage.
            unitId = parameters.Get<int>(0);
            consumableId = parameters.Get<int>(1);
            damage = parameters.Get<int>(2);
        }
    }

    public class HitBattleEvent : BattleEvent
    {
        private int unitId;
        private int consumableId;
        private int damage;
        private int victimId;
        //------------------------------------//
        public HitBattleEvent()
        {
        }

        public override Dictionary<string, object> Data
        {
            get
            {
                var data = base.Data;

                data["unitId"] = unitId;
                data["victimId"] = victimId;
                data["consumableId"] = consumableId;
                data["damage"] = damage;

                return data;
            }
        }

        public override void Init(params object[] parameters)
        {
            base.Init(parameters);

            // Hit places the victim at position 1, which moves consumable and damage to positions
            // 2 and 3 compared with ShotBattleEvent.
            unitId = parameters.Get<int>(0);
            victimId = parameters.Get<int>(1);
            consumableId = parameters.Get<int>(2);
            damage = parameters.Get<int>(3);
        }
    }

    /// <summary>
    /// The Detection, Capture, Defend, Distance and Death events carry only the base type,
    /// parameter and time.
    /// </summary>
    public class DetectionBattleEvent : BattleEvent
    {
        public DetectionBattleEvent()
        {
        }
    }

    public class CaptureBattleEvent : BattleEvent
    {
        public CaptureBattleEvent()
        {
        }
    }

    public class DefendBattleEvent : BattleEvent
    {
        public DefendBattleEvent()
        {
        }
    }

    public class DistanceBattleEvent : BattleEvent
    {
        public DistanceBattleEvent()
        {
        }
    }

    public class SetUnitBattleEvent : BattleEvent
    {
        private int unitId;

        public SetUnitBattleEvent()
        {
        }

        public override Dictionary<string, object> Data
        {
            get
            {
                var data = base.Data;

                data["unitId"] = unitId;

                return data;
            }
        }

        public override void Init(params object[] parameters)
        {
            base.Init(parameters);

            // Only a unit id at position 0 is added.
            unitId = parameters.Get<int>(0);
        }
    }

    public class KillBattleEvent : BattleEvent
    {
        private int unitId;
        private int damage;
        private int victimId;
        //------------------------------------//
        public KillBattleEvent()
        {
        }

        /// <summary>
        /// Writes the same keys as HitBattleEvent except consumableId.
        /// </summary>
        public override Dictionary<string, object> Data
        {
            get
            {
                var data = base.Data;

                data["unitId"] = unitId;
                data["victimId"] = victimId;
                data["damage"] = damage;

                return data;
            }
        }

        public override void Init(params object[] parameters)
        {
            base.Init(parameters);

            // Kill reads unit, victim and damage at positions 0 to 2 and has no consumable id.
            unitId = parameters.Get<int>(0);
            victimId = parameters.Get<int>(1);
            damage = parameters.Get<int>(2);
        }
    }

    public class DeathBattleEvent : BattleEvent
    {
        public DeathBattleEvent()
        {
        }
    }
}
