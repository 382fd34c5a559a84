/*
 * Prepares timed copies of the given buffs for a target vehicle. On Use, it hands them to the buff
 * dispatcher and tells the other players that each one has started.
 */
namespace RENRELOR
{
    public class TemporaryUnitParameterChanger : IUseConsumable
    {
        private VehicleController vehicle;
        private System.Collections.Generic.List<Buff> buffs = new System.Collections.Generic.List<Buff>();
        public TemporaryUnitParameterChanger(VehicleController target, VehicleController performer, Settings _settings, object[] _buffs)
        {
            vehicle = target;
            for (int i = 0; i < _buffs.Length; i++)
            {
                // CreateNew makes a separate buff for each entry. Each one is marked as timed,
                // tagged with the performer's owner ID and refreshed from the settings.
                Buff newBuff = ((Buff)_buffs[i]).CreateNew();
                newBuff.impactType = ImpactType.Timer;
                newBuff.performerID = performer.OwnerID;
                newBuff.Refresh(_settings);
                buffs.Add(newBuff);
            }
        }

        public void Use()
        {
            Buff buff = null;
            for (int i = 0; i < buffs.Count; i++)
            {
                buff = buffs[i];
                if (buff != null)
                {
                    // When the buff is used, its performer ID becomes the target vehicle's owner
                    // ID, and the buff is marked as not applying to shells.
                    buff.performerID = vehicle.OwnerID;
                    buff.forShells = false;
                    buff.ConsumableOwnerID = buff.ConsumableOwnerID;
                    StaticType.BuffDispatcher.Instance<IBuffDispatcher>().AddBuff(vehicle, buff, false);
                    // Sent to other players only. The int array holds the consumable owner ID,
                    // buff ID, consumable ID and maximum duration, cast to int.
                    Dispatcher.Send(EventId.StartBuff, new EventInfo_U(new object[] { vehicle.Data.playerId, vehicle.OwnerID, new int[] { buff.ConsumableOwnerID, buff.ID, buff.MyConsumable.ID, (int)buff.MyConsumable.Settings[Setting.Duration,false].Max } }), Dispatcher.EventTargetType.ToOthers, vehicle.Data.playerId);
                }
            }
        }
    }
}
