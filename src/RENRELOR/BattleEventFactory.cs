/*
 * Turns an argument list into a battle event. The type read from the first argument picks the
 * concrete subclass, and that subclass is then initialised with the same argument list.
 */
namespace RENRELOR
{
    public class BattleEventFactory : IBattleEventFactory
    {
        public BattleEventFactory()
        {
            //empty constructor
        }

        public virtual IBattleEvent Create(params object[] parameters)
        {
            BattleEventType type = parameters.Get<BattleEventType>(0);

            IBattleEvent battleEvent = null;

            // Each listed BattleEventType maps to one subclass, and a type with no case leaves
            // battleEvent null.
            switch (type)
            {
                case BattleEventType.Capture:
                    battleEvent = new CaptureBattleEvent();
                    break;

                case BattleEventType.Death:
                    battleEvent = new DeathBattleEvent();
                    break;

                case BattleEventType.Defence:
                    battleEvent = new DefendBattleEvent();
                    break;

                case BattleEventType.Distance:
                    battleEvent = new DistanceBattleEvent();
                    break;

                case BattleEventType.Hit:
                    battleEvent = new HitBattleEvent();
                    break;

                case BattleEventType.Kill:
                    battleEvent = new KillBattleEvent();
                    break;

                case BattleEventType.SetUnit:
                    battleEvent = new SetUnitBattleEvent();
                    break;

                case BattleEventType.Shot:
                    battleEvent = new ShotBattleEvent();
                    break;

                case BattleEventType.UseConsumable:
                    battleEvent = new UseConsumableBattleEvent();
                    break;

                case BattleEventType.Detection:
                    battleEvent = new DetectionBattleEvent();
                    break;
            }

            // Unmatched types return null without calling Init, so callers must handle a null
            // result.
            if (battleEvent == null)
                return null;

            // The parameters array is passed on unchanged, so the base Init and the subclass Init
            // read from the same list.
            battleEvent.Init(parameters);

            return battleEvent;
        }
    }
}
