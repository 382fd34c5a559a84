/*
 * Makes the given buffs permanent, with the performer as their source. The settings get a Duration
 * of -1, which is added if it is missing. Each buff is marked as permanent, tagged with the
 * performer's owner ID and refreshed from these settings.
 */
namespace RENRELOR
{
    public class PermanentUnitParameterChanger : IUseConsumable
    {
        private System.Collections.Generic.List<Buff> buffs = new System.Collections.Generic.List<Buff>();
        public PermanentUnitParameterChanger(VehicleController _vehicle, VehicleController performer, Settings _settings, object[] _buffs)
        {
            Clamper timer = _settings[Setting.Duration,false];
            if (timer == null)
            {
                timer = _settings.Add(Setting.Duration, new Clamper());
            }
            timer.Set(-1, -1, -1);
            
            for (int i = 0; i < _buffs.Length; i++)
            {
                // Unlike the timed changer, this changes the buffs that were passed in, not copies
                // of them.
                Buff newBuff = (Buff)_buffs[i];
                newBuff.impactType = ImpactType.Permanent;
                newBuff.performerID = performer.OwnerID;

                newBuff.Refresh(_settings);
                buffs.Add(newBuff);
            }
        }

        public void Use()
        {

        }
    }
}
