/*
 * Manages buffs and debuffs on vehicle units. AddBuff checks the target, adjusts the buff's
 * duration, then either refreshes an active buff of the same type and sign or begins a new one and
 * registers it with the unit; it then tells subscribers with Message.DeBuff. StartBuff runs
 * coroutines that apply the effect once per second or once at the start, and call RemoveBuff when
 * the duration timer reaches its minimum. Fake buffs are kept per unit in separate positive and
 * negative dictionaries, and fake buffs landing on the local unit are also kept per performer, so
 * a Disconnected message can remove them. The instance registers itself in StaticContainer in
 * Awake, subscribes the UI in Start and clears its slot in OnDestroy.
 */
namespace RENRELOR
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class BuffDispatcher : MonoBehaviour, IBuffDispatcher, IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// Created on first read of the Subscribers property, so members use that property rather
        /// than this field.
        /// </summary>
        private List<ISubscriber> subscribers;
        /// <summary>
        /// Positive fake buffs per unit; AddBuff checks HasFakeBuff first, so each type is stored
        /// at most once per unit.
        /// </summary>
        private Dictionary<IBuffController, List<Buff>> fakeBuffs = new Dictionary<IBuffController, List<Buff>>();
        private Dictionary<IBuffController, List<Buff>> fakeDebuffs = new Dictionary<IBuffController, List<Buff>>();
        /// <summary>
        /// Keyed by the performer's ID; filled only when a fake buff with no active match lands on
        /// a unit whose IsMine is true.
        /// </summary>
        private Dictionary<int, List<Buff>> buffsOnMe = new Dictionary<int, List<Buff>>();

        private void Awake()
        {
            // Registering in Awake lets other components find the dispatcher through
            // StaticContainer by the time their Start runs.
            this.SaveInstance();
        }

        private void Start()
        {
            // The UI becomes a subscriber and gets every Message.DeBuff raised by Event.
            this.AddSubscriber(RENRELOR.StaticType.UI.Instance());
        }

        /// <summary>
        /// Picks the negative or positive dictionary by isNegative, returns false when the unit has
        /// no list, and otherwise searches it for the type.
        /// </summary>
        public bool HasFakeBuff(IBuffController unit, Setting buffType, bool isNegative)
        {
            List<Buff> fakeBuffs = null;
            if (isNegative) { this.fakeDebuffs.TryGetValue(unit, out fakeBuffs); } else { this.fakeBuffs.TryGetValue(unit, out fakeBuffs); }
            if (fakeBuffs == null) { return false; }
            for (int i = 0; i < fakeBuffs.Count; i++)
            {
                if (fakeBuffs[i].Type == buffType) { return true; }
            }
            return false;
        }

        public bool AddBuff(IBuffController buffController, Buff buff, bool fake = false)
        {
            // The buff must not be null here, since its name is read for the log.
            if (buffController == null) { Debug.LogError("AddBuff() target vehicle == NULL, " + buff.name); return false; }
            // Debuff types the unit blocks are refused before the buff or the unit is changed.
            if (buff.isNegative && buffController.BlockedDebuffs.Contains(buff.Type)) { return false; }
            // The target must be a VehicleController, or this cast throws.
            var controller = (VehicleController)buffController;

            // The duration is a Clone of the owning consumable's setting, so counting the buff
            // down leaves the consumable's own value alone.
            if (buff.ConsumableOwnerID > 1)
            {
                IConsumable owner = StaticContainer.MainData.GetConsumableByID(buff.ConsumableOwnerID);
                buff.Settings.Add(Setting.Duration, owner.Settings[Setting.Duration].Clone());
            }

            // A nonzero DebuffTimeСutter shortens the debuff by that fraction: a maximum of 10
            // with a cutter of 0.3 becomes 10 - 10 * 0.3 = 7, then is clamped.
            if (buff.isNegative && !buffController.Settings[Setting.DebuffTimeСutter].IsZero) 
            {
                buff.Settings[Setting.Duration].Set(new Clamper(buff.Settings[Setting.Duration].Max -
                                                                      buff.Settings[Setting.Duration].Max *
                                                                      buffController.Settings[Setting.DebuffTimeСutter].Max));
                buff.Settings[Setting.Duration].Clamp();
            }

            buff.Settings[Setting.Duration].Refresh();
            bool existing = false;

            // Keeps the incoming buff, since the variable buff may be switched to the active one
            // below and its settings are still needed for the refresh.
            Buff outBuffInfo = buff;
            Buff sourceBuff = buffController.GetActiveBuff(buff.Type, buff.isNegative);
            // An active buff of the same type and sign becomes the working buff and marks the
            // event as existing; a new fake buff on the local unit is also recorded under its
            // performer.
            if (sourceBuff != null) { buff = sourceBuff; existing = true; }
            else if (buffController.IsMine) { if (fake) { this.AddBuffToMe(buff.performerID, buff); } }

            // Fake buffs go into the positive or negative dictionary, with a list made for the
            // unit on first use.
            if (fake)
            {
                Dictionary<IBuffController, List<Buff>> fakeBuffs = !buff.isNegative ? this.fakeBuffs : this.fakeDebuffs;
                List<Buff> temp = null;
                if (!fakeBuffs.TryGetValue(buffController, out temp))
                {
                    temp = new List<Buff>();
                    fakeBuffs.Add(buffController, temp);
                }
                if (!this.HasFakeBuff(buffController, buff.Type, buff.isNegative)) { temp.Add(buff); }
            }

            // A repeat application only refreshes the active buff with the new settings and does
            // not begin it again.
            if (sourceBuff != null) { this.RefreshBuff(sourceBuff, outBuffInfo, buffController); }
            else
            {
                // A new debuff cancels an active positive buff of the same type: one tied to an
                // installed battle consumable has that consumable's ActiveTime reset, any other is
                // removed.
                if (buff.isNegative)
                {
                    var current = buffController.GetActiveBuff(buff.Type, false);
                    if (current != null)
                    {
                        var consumable = controller.InstalledBattleConsumables.GetByID(current.ConsumableOwnerID);
                        if (consumable != null) { consumable.ActiveTime.Reset();}
                        else
                        {
                            this.RemoveBuff(buffController, buff.Type, false);
                        }

                    }
                }
                // Begin runs before AddActiveBuff, with the fake flag passed on.
                buff.Begin(buffController, fake);
                buffController.AddActiveBuff(buff);
            }

            // Subscribers get the buff, true for added, and whether it merged into an existing
            // one.
            this.Event(Message.DeBuff, buff, true, existing);
            return true;
        }

        /// <summary>
        /// Applies the refresher's settings to the target and to each active dependent buff of the
        /// listed types with the refresher's sign; types not active are skipped.
        /// </summary>
        public void RefreshBuff(Buff target, Buff refresher, IBuffController unit)
        {
            target.Refresh(refresher.Settings);
            for (int i = 0; i < refresher.DependentBuffsTypes.Count; i++)
            {
                Buff depended = unit.GetActiveBuff(refresher.DependentBuffsTypes[i], refresher.isNegative);
                if (depended != null) { depended.Refresh(refresher.Settings); }
            }
        }

        private void AddBuffToMe(int performer, Buff buff)
        {
            List<Buff> temp = null;
            if (!this.buffsOnMe.TryGetValue(performer, out temp))
            {
                temp = new List<Buff>();
                this.buffsOnMe.Add(performer, temp);
            }
            temp.Add(buff);
        }

        private void RemoveBuffsFromMe(int performer)
        {
            List<Buff> temp = null;
            if (!this.buffsOnMe.TryGetValue(performer, out temp)) { return; }
            for (int i = 0; i < temp.Count; i++)
            {
                // Each recorded type is removed from the battle controller's current unit, keeping
                // the recorded sign.
                this.RemoveBuff(StaticType.BattleController.Instance<IBattleController>().CurrentUnit, temp[i].Type, temp[i].isNegative);
            }
        }

        public void StopBuffsByVehicle(IBuffController unit)
        {
            // Copies both lists first, because RemoveBuff takes buffs out of the unit's lists
            // while this loop runs.
            List<Buff> range = new List<Buff>();
            range.AddRange(unit.ActiveBuffs);
            range.AddRange(unit.ActiveDebuffs);
            for (int i = 0; i < range.Count; i++)
            {
                this.RemoveBuff(unit, range[i].Type, range[i].isNegative);
            }
        }

        /// <summary>
        /// Returns a copy of the first buff template of the given type on the consumable, or null
        /// when the consumable or type is not found; the consumable must implement
        /// IConsumableBattle or the cast throws.
        /// </summary>
        public static Buff GetNewBuff(int consumableID, Setting buffType, int consumablePerformer = -1)
        {
            IConsumableBattle consumable = (IConsumableBattle)StaticContainer.MainData.GetConsumableByID(consumableID);
            if (consumable == null) { return null;}
            for (int i = 0; i < consumable.Buffs.Count; i++)
            {
                if (consumable.Buffs[i].Type == buffType)
                {
                    Buff buff = consumable.Buffs[i].CreateNew();
                    // consumablePerformer defaults to -1, and the result of that lookup is stored
                    // as MyConsumable.
                    buff.MyConsumable = StaticContainer.MainData.GetConsumableByID(consumablePerformer);
                    return buff;
                }
            }
            return null;
        }

        public Buff GetBuffFromList(List<Buff> buffs, Setting buffType)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].Type == buffType) { return buffs[i]; }
            }
            return null;
        }

        /// <summary>
        /// Periodic and Timer buffs return their coroutine handle; an Immedate buff is applied once
        /// and null is returned, as it is for any other impact type.
        /// </summary>
        public Coroutine StartBuff(Buff buff)
        {
            switch (buff.impactType)
            {
                case ImpactType.Periodic:
                    return this.StartCoroutine(this.PeriodicChangerRoutine(buff));
                case ImpactType.Timer:
                    return this.StartCoroutine(this.TimerChangerRoitine(buff));
                case ImpactType.Immedate:
                    buff.Apply();
                    break;
            }
            return null;
        }

        public void RemoveBuff(IBuffController buffController, Setting buffType, bool isNegative)
        {
            // Removing a type that is not active does nothing.
            Buff buff = buffController.GetActiveBuff(buffType, isNegative);
            if (buff == null) { return; }
            // A real buff is ended, then either taken off the unit at once or has its running
            // coroutine stopped; a fake buff also leaves the fake dictionary.
            if (!(buff as Buff).IsFake)
            {
                (buff as Buff).End();
                if (buff.actionRoutine == null) { buffController.RemoveActiveBuff(buff, isNegative); }
                else
                {
                    this.StopCoroutine(buff.actionRoutine);
                }
            }
            else
            {
                RemoveFakeBuff(buffController, buff.Type, isNegative);
                buffController.RemoveActiveBuff(buff, isNegative);
                (buff as Buff).End();
            }

            // The unit must be a VehicleController, since its playerId addresses the notification.
            VehicleController vehicle = (VehicleController)buffController;

            // Buffs with Notification tell the other players with owner consumable ID, buff ID and
            // the MyConsumable ID, or -1 when there is none.
            if (buff.Notification) {
                Dispatcher.Send(EventId.StopBuff,
                    new EventInfo_U(
                        vehicle.Data.playerId,
                       new int[]
                        { 
                            buff.ConsumableOwnerID,
                            buff.ID,
                            buff.MyConsumable == null ? -1 : buff.MyConsumable.ID,
                        }),
                    Dispatcher.EventTargetType.ToOthers,
                    vehicle.Data.playerId);
            }
            // Runs on every path, before subscribers get DeBuff with false for removed.
            buffController.RemoveActiveBuff(buff, isNegative);
            this.Event(Message.DeBuff, buff, false);
        }

        /// <summary>
        /// Returns an empty list for an unknown unit, otherwise the active types in list order.
        /// </summary>
        public List<Setting> GetActiveBuffTypesByVehile(int unitID, bool isNegative)
        {
            VehicleController vehicle = null;
            StaticContainer.BattleController.Units.TryGetValue(unitID, out vehicle);
            if (vehicle == null) { return new List<Setting>(); }
            List<Buff> sourceBuffs = null;
            List<Setting> result = null;
            if (isNegative) { sourceBuffs = vehicle.ActiveDebuffs; } else { sourceBuffs = vehicle.ActiveBuffs; }
            if (result == null) { result = new List<Setting>(); }
            for (int i = 0; i < sourceBuffs.Count; i++)
            {
                result.Add(sourceBuffs[i].Type);
            }
            return result;
        }

        /// <summary>
        /// Returns the vehicle's list itself rather than a copy, or null with a logged error when
        /// the unit is unknown.
        /// </summary>
        public List<Buff> GetActiveBuffsByVehile(int unitID, bool isNegative)
        {
            List<Buff> result = null;
            VehicleController vehicle = null;
            StaticContainer.BattleController.Units.TryGetValue(unitID, out vehicle);
            if (vehicle != null)
            {
                result = !isNegative ? vehicle.ActiveBuffs : vehicle.ActiveDebuffs;
            }
            else { Debug.LogError("GetActiveBuffsByVehile() Не найдена техника с ID: " + unitID + " в BattleControllerе!"); }
            return result;
        }

        /// <summary>
        /// Removes only the first entry of the type; a unit with no list is ignored.
        /// </summary>
        private void RemoveFakeBuff(IBuffController unit, Setting buffType, bool isNegative)
        {
            Dictionary<IBuffController, List<Buff>> debuffs = !isNegative ? this.fakeBuffs : this.fakeDebuffs;
            List<Buff> temp = null;
            if (!debuffs.TryGetValue(unit, out temp)) { return; }
            for (int i = 0; i < temp.Count; i++)
            {
                if (temp[i].Type == buffType) { temp.RemoveAt(i); return; }
            }
        }

        /// <summary>
        /// Each second the timer is lowered while above its minimum and the effect is applied; the
        /// loop also continues while the current value equals -1 and the buff still has a
        /// controller.
        /// </summary>
        private IEnumerator PeriodicChangerRoutine(Buff buff)
        {
            Clamper timer = buff.Settings[Setting.Duration];
            while (!timer.Minimum || (timer.Current == -1 && buff.CurrentController != null))
            {
                if (!timer.Minimum) { timer -= 1; }
                buff.Apply();
                yield return new WaitForSeconds(1);
            }
            this.RemoveBuff(buff.CurrentController, buff.Type, buff.isNegative);
        }

        /// <summary>
        /// Applies the effect once after refreshing the timer, then counts down one per second
        /// before removing the buff.
        /// </summary>
        private IEnumerator TimerChangerRoitine(Buff buff)
        {
            Clamper timer = buff.Settings[Setting.Duration];
            timer.Refresh();
            buff.Apply();
            while (!timer.Minimum)
            {
                timer -= 1;
                yield return new WaitForSeconds(1);
            }
            this.RemoveBuff(buff.CurrentController, buff.Type, buff.isNegative);
        }

        /// <summary>
        /// Changing only the lists inside each entry leaves the dictionary intact for its foreach;
        /// i-- looks at the same index again after an entry is taken out and the rest shift down.
        /// </summary>
        private void ClearDisconnectedBuffs(int unit)
        {
            foreach (KeyValuePair<IBuffController, List<Buff>> current in this.fakeDebuffs)
            {
                for (int i = 0; i < current.Value.Count; i++)
                {
                    if (current.Value[i].performerID == unit) { Setting type = current.Value[i].Type; this.RemoveBuff(current.Key, type, true); this.RemoveFakeBuff(current.Key, type, true); i--; }
                }
            }
            foreach (KeyValuePair<IBuffController, List<Buff>> current in this.fakeBuffs)
            {
                for (int i = 0; i < current.Value.Count; i++)
                {
                    if (current.Value[i].performerID == unit) { Setting type = current.Value[i].Type; this.RemoveBuff(current.Key, type, false); this.RemoveFakeBuff(current.Key, type, false); i--; }
                }
            }
        }

        #region ===================================== STATIC ISTATIC ISENDER ISUBSCRIBER ======================================

        /// <summary>
        /// The dispatcher always reports itself as not empty.
        /// </summary>
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return RENRELOR.StaticType.BuffDispatcher; } }
        public void SaveInstance() { StaticContainer.Set(this.StaticType, this); }
        public void DeleteInstance() { StaticContainer.Set(this.StaticType, null); }

        /// <summary>
        /// The setter renames the GameObject, which the getter then shows after the prefix.
        /// </summary>
        public string Description
        {
            get { return "[BuffDispatcher] " + this.name; }
            set { this.name = value; }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (this.subscribers == null) { this.subscribers = new List<ISubscriber>(); }
                return this.subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // A subscriber already present is not added twice.
            if (this.Subscribers.Contains(subscriber)) { return; }
            this.Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            this.Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Calls Reaction on each subscriber in the order they were added.
        /// </summary>
        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(message, _parameters);
            }
        }

        /// <summary>
        /// Only Disconnected is handled; the performer ID is read from parameter index 1, then its
        /// buffs on the local unit and its fake buffs on every unit are removed.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Disconnected:
                    int unit = parameters.Get<int>(1);
                    this.RemoveBuffsFromMe(unit);
                    this.ClearDisconnectedBuffs(unit);
                    break;
            }
        }

        private void OnDestroy()
        {
            // Clears the StaticContainer slot so it no longer points at the destroyed component.
            this.DeleteInstance();
        }

        #endregion
    }
}
