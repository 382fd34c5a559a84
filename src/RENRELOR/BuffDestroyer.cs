/*
 * A consumable that removes matching debuffs from a unit for a set duration and blocks those
 * debuff types, then lifts the block. Use starts a coroutine on the shared routine manager. The
 * coroutine applies the removal, waits one second per step while the duration counts down, and
 * then unblocks the types. The other players are told both when the block starts and when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class BuffDestroyer : IUseConsumable
    {
        private IUnitBehaviour vehicle;
        private Settings settings;
        private bool isActive;
        public BuffDestroyer(IUnitBehaviour _vehicle, Settings _settings)
        {
            vehicle = _vehicle;
            settings = _settings.Clone();
        }

        public void Use()
        {
            // A second Use while the timer is running does nothing, so the duration does not
            // restart.
            if (isActive)
            {
                return;
            }
            StaticContainer.RoutineManager.StartStaticRoutine(vehicle, TimerRoutine());
        }

        private void Apply()
        {
            Setting name;
            Buff buff = null;
            List<int> blockedBuffsIds = new List<int>();
            for (int i = 0; i < settings.Count; i++)
            {
                name = settings.GetName(i);
                for (int j = 0; j < vehicle.ActiveDebuffs.Count; j++)
                {
                    buff = vehicle.ActiveDebuffs[j];
                    // Each setting name is compared with the debuff type, and every match is
                    // removed through the buff dispatcher.
                    if (buff.Type == name)
                    {
                        StaticContainer.Get<IBuffDispatcher>(StaticType.BuffDispatcher).RemoveBuff((VehicleController)vehicle, buff.Type, buff.isNegative);
                    }
                }
                
                // Cooldown and Duration describe the consumable itself, not a debuff type, so they
                // are not blocked or reported as blocked.
                if (name != Setting.Cooldown && name != Setting.Duration)
                {
                    vehicle.BlockedDebuffs.Add(settings.GetName(i));
                    blockedBuffsIds.Add((int)settings.GetName(i));
                }
            }
            // The true value in this event marks blocking. When the timer ends, the same event is
            // sent with false.
            if (blockedBuffsIds.Count > 0)
            {
                Dispatcher.Send(EventId.UseBuffBlocker, new EventInfo_U(new object[] { vehicle.Data.playerId, blockedBuffsIds.ToArray(), true }), Dispatcher.EventTargetType.ToOthers, vehicle.Data.playerId);
            }
        }

        private IEnumerator TimerRoutine()
        {
            Clamper time = settings[Setting.Duration,false];
            WaitForSeconds waiter = new WaitForSeconds(1);
            isActive = true;
            time.Refresh();
            Apply();
            // The duration is refreshed first, then goes down by one each second until the clamper
            // reports its minimum.
            while (!time.Minimum)
            {
                time -= 1;
                yield return waiter;
            }
            isActive = false;
            List<int> disbaledBuffsIds = new List<int>();
            for (int i = 0; i < settings.Count; i++)
            {
                vehicle.BlockedDebuffs.Remove(settings.GetName(i));
                disbaledBuffsIds.Add((int)settings.GetName(i));
            }
            Dispatcher.Send(EventId.UseBuffBlocker, new EventInfo_U(new object[] { vehicle.Data.playerId, disbaledBuffsIds.ToArray(), false }), Dispatcher.EventTargetType.ToOthers, vehicle.Data.playerId);
        }
    }
}
