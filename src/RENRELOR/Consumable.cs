/*
 * A runtime instance of a consumable that wraps a shared IConsumableEntity. Init copies the
 * entity's settings and amounts and builds buffs owned by this instance; many descriptive
 * properties read straight from the entity. In battle, Use checks the active and cooldown flags
 * and any buff blocking, builds an IUseConsumable action from the item type or impact type, starts
 * the timers in StartUsing, and then lowers the amount and raises ConsumableUsed. TimersUpdate
 * must be called regularly while the item is registered with BattleController: it moves active
 * time into cooldown and unregisters the item once neither is running. Hangar-side methods work
 * out parameter deltas against a unit for UI display.
 */
namespace RENRELOR
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class Consumable : IConsumableHangar, IConsumableBattle, IConsumable, IUIConsumable, IUIItem, IUIItemBottom
    {
        /// <summary>
        /// Set by SetUnit. When present, LifeTime uses this unit's per-consumable lifetime entry.
        /// </summary>
        private IUnitHangar unit;
        [Header("Изменяет параметры снарядов")]
        private bool forShells;
        /// <summary>
        /// Init replaces this with the result of _entity.Amount.Clone(). ChangeAmount and
        /// NotifyUsed change its Current.
        /// </summary>
        private Clamper amount = new Clamper(-1f);
        private Clamper amountBase = new Clamper(-1f);
        [Header("Баффы")]
        private List<Buff> buffs = new List<Buff>();
        /// <summary>
        /// Filled on the first CoolDown read from the settings' Cooldown entry and kept from then
        /// on.
        /// </summary>
        private Clamper coolDown;
        [NonSerialized]
        private VehicleController owner;
        [Header("Параметры")]
        private Settings settings = new Settings();
        /// <summary>
        /// Remaining active time. StartUsing sets it from the Duration setting, and TimersUpdate
        /// counts it down.
        /// </summary>
        private Clamper activeTime = Clamper.Zero;
        private bool isActive;
        private bool isCoolDown;
        /// <summary>
        /// Looks up buffs by type alongside the buffs list. AddBuff keeps both in step and allows
        /// one buff per Setting.
        /// </summary>
        private Dictionary<Setting, Buff> buffsDict = new Dictionary<Setting, Buff>();
        [NonSerialized]
        private IConsumableEntity entity;
        private int startLifeTime;
        /// <summary>
        /// -1 means the item is not in a slot. The Consumables constructors skip unslotted items
        /// when they build the slot map.
        /// </summary>
        private int slotID = -1;
        private Clamper lifeTime = Clamper.Zero;
        private bool used;
        private global::RENRELOR.Status status = global::RENRELOR.Status.Unlocked;

        public UnityEngine.Sprite GetSpritePreview(int camoType)
        {
            return this.entity.GetSpritePreview(camoType);
        }

        /// <summary>
        /// Returns null when no buff of that type exists. Otherwise it returns CreateNew() of the
        /// stored buff, or the stored buff itself when clone is false.
        /// </summary>
        public Buff GetBuff(Setting type, bool clone = true)
        {
            Buff buff = null;
            this.buffsDict.TryGetValue(type, out buff);
            return ((buff != null) ? (!clone ? buff : buff.CreateNew()) : null);
        }

        public Clamper GetRealDamage(IUnitHangar veh) =>
            this.entity.GetRealDamage(veh);

        public void SetActive(bool val)
        {
            this.isActive = val;
        }

        public void SetUnit(IUnitHangar _unit)
        {
            this.unit = _unit;
        }

        public void Init(IConsumableEntity _entity)
        {
            // Order matters: entity must be assigned before InitBuffs, which reads entity.Buffs
            // and entity.ID. This method also clears used and takes lifetime from the entity.
            this.Settings = _entity.Settings.Clone();
            this.Amount = _entity.Amount.Clone();
            this.AmountBase = _entity.AmountBase.Clone();
            this.status = _entity.Status;
            this.entity = _entity;
            this.lifeTime = new Clamper((float)_entity.LifeTime);
            this.used = false;
            this.InitBuffs();
        }

        /// <summary>
        /// A buff whose type is already present is skipped, so the first buff for each Setting
        /// stays in both the list and the dictionary.
        /// </summary>
        public void AddBuff(Buff buff)
        {
            if (!this.buffsDict.ContainsKey(buff.Type))
            {
                this.buffsDict.Add(buff.Type, buff);
                this.Buffs.Add(buff);
            }
        }

        private void InitBuffs()
        {
            for (int i = 0; i < this.entity.Buffs.Count; i++)
            {
                // Each buff is built fresh from the entity's template and tagged with the entity
                // ID and this instance, which links every buff back to its consumable.
                Buff buff = this.entity.Buffs[i].CreateNew();
                buff.ConsumableOwnerID = this.entity.ID;
                buff.MyConsumable = this;
                this.AddBuff(buff);
            }
        }

        public void ChangeAmount(int delta)
        {
            this.Amount.Current += delta;
        }

        public void Load(int unitID)
        {
        }

        public Settings GetDeltas(IUnitHangar veh) =>
            this.entity.GetDeltas(veh);

        /// <summary>
        /// Builds one UI row for each non-zero setting. For Damage, the rows from entity.GetDamage
        /// are added before the generic row, which is still added.
        /// </summary>
        public List<IUIParameter> GetAppliedDeltas(IUnitHangar veh)
        {
            List<IUIParameter> list = new List<IUIParameter>();
            for (int i = 0; i < this.Settings.Count; i++)
            {
                Setting name = this.Settings.GetName(i);
                if (!this.Settings[name, false].IsZero)
                {
                    if (name == Setting.Damage)
                    {
                        list.AddRange(this.entity.GetDamage(veh));
                    }
                    float delta = 0f;
                    // Camouflages and decals count as applied when their status is Installed;
                    // other slot types count as applied when Bought. An applied item's delta comes
                    // from GetUnDelta on the unit's current Settings. Otherwise GetDelta previews
                    // it against UnconsumabledSettings.
                    if ((this.SlotType == ConsumableSlotType.Camouflages) || (this.SlotType == ConsumableSlotType.Decals))
                    {
                        delta = (veh.GetConsumableStatus(this.ID) != global::RENRELOR.Status.Installed) ? ((float)this.GetDelta(name, veh.UnconsumabledSettings[name, false])) : this.GetUnDelta(name, veh.Settings[name, false], false);
                        list.Add(new UIParameter(new Clamper(), delta, 0f, 0f, name));
                    }
                    else
                    {
                        delta = (veh.GetConsumableStatus(this.ID) != global::RENRELOR.Status.Bought) ? ((float)this.GetDelta(name, veh.UnconsumabledSettings[name, false])) : this.GetUnDelta(name, veh.Settings[name, false], false);
                        list.Add(new UIParameter(new Clamper(), delta, 0f, 0f, name));
                    }
                }
            }
            return list;
        }

        public Clamper GetDelta(Setting paramName, Clamper origValue) =>
            this.entity.GetDelta(paramName, origValue);

        public float GetUnDelta(Setting paramName, Clamper cur, bool origValue = false) =>
            this.entity.GetUnDelta(paramName, cur, origValue);

        /// <summary>
        /// Use assigns this before StartUsing, which ends by calling Action.Use().
        /// </summary>
        public global::RENRELOR.IUseConsumable Action { get; set; }

        private void SetAction(global::RENRELOR.IUseConsumable action)
        {
            this.Action = action;
        }

        public void Use()
        {
            // A second Use while the item is active or cooling down does nothing, so no amount is
            // spent.
            if (this.isActive || this.isCoolDown)
            {
                return;
            }
            Clamper duration = this.settings[Setting.Duration, false];
            // Shell changers skip CanUse and instead need an owner whose battle unit has ammo. One
            // parameter changer is built per installed Ammunition consumable and StartUsing runs
            // for each, so Action ends up as the last shell's changer. The amount is lowered once,
            // not once per shell.
            if (this.Type == ConsumableType.ShellChanger)
            {
                if (this.Owner == null)
                {
                    Debug.LogError(this.Name + " Owner == NULL");
                    return;
                }
                if (this.Owner.UnitBattle == null)
                {
                    Debug.LogError(this.Name + ", owner: " + this.Owner + ", UnitBattle == NULL");
                    return;
                }
                if (!this.Owner.UnitBattle.HasAmmo)
                {
                    return;
                }
                List<IConsumableBattle> shells = this.Owner.InstalledBattleConsumables.GetListBySlotType<IConsumableBattle>(ConsumableSlotType.Ammunition);
                for (int i = 0; i < shells.Count; i++)
                {
                    this.SetAction(new ConsumablesParameterChanger(this, shells[i], this.Settings, this.Buffs));
                    this.StartUsing(duration);
                }
                this.NotifyUsed();
                return;
            }
            global::RENRELOR.ImpactType impactType = this.ImpactType;
            if (!this.CanUse())
            {
                return;
            }
            switch (impactType)
            {
                // A permanent item gets a duration of -1, and the Duration setting is created if
                // it is missing. StartUsing then sees Max -1, which is not above 0, so the item
                // goes straight to cooldown with no active phase.
                case global::RENRELOR.ImpactType.Permanent:
                    this.SetAction(new PermanentUnitParameterChanger(this.Owner, this.Owner, this.Settings, this.BuffsAsObjectArray));
                    if (duration == null)
                    {
                        duration = this.settings.Add(Setting.Duration, new Clamper());
                    }
                    duration.Set(-1f, -1f, -1f);
                    break;

                case global::RENRELOR.ImpactType.Timer:
                case global::RENRELOR.ImpactType.Periodic:
                    this.SetAction(new TemporaryUnitParameterChanger(this.Owner, this.Owner, this.Settings, this.BuffsAsObjectArray));
                    break;

                case global::RENRELOR.ImpactType.BuffDestroyer:
                    // The destroyer receives the settings object itself, the same one whose keys
                    // CanUse matched against the owner's active buffs.
                    this.SetAction(new BuffDestroyer(this.Owner, this.settings));
                    break;
            }
            this.StartUsing(duration);
            this.NotifyUsed();
        }

        /// <summary>
        /// Only items in the Consumables slot type get timers and register with BattleController;
        /// other items just mark used and run the action. A positive Max starts the active phase:
        /// with Max 5, TimersUpdate counts five seconds before cooldown begins. Zero or a negative
        /// Max moves straight to cooldown.
        /// </summary>
        private void StartUsing(Clamper duration)
        {
            this.activeTime.Set(duration);
            this.used = true;
            if (this.SlotType == ConsumableSlotType.Consumables)
            {
                if (this.activeTime.Max > 0f)
                {
                    this.activeTime.Refresh();
                    this.isActive = true;
                }
                else
                {
                    this.StartCoolDown();
                }
                BattleController.AddActiveAbility(this);
            }
            this.Action.Use();
        }

        /// <summary>
        /// The event carries the ID, the amount after the decrement, the active and cooldown
        /// maxima, and the slot type. The cast requires Owner.UnitBattle to implement ISender.
        /// </summary>
        private void NotifyUsed()
        {
            this.ChangeAmount(-1);
            ((ISender)this.Owner.UnitBattle).Event(Message.ConsumableUsed, new object[] { this.ID, this.Amount, this.ActiveTime.Max, this.CoolDown.Max, this.SlotType });
        }

        /// <summary>
        /// A BuffDestroyer can be used only when at least one buff type active on the owner is a
        /// key in its settings. For other types, use is refused if any of the entity's
        /// BlockingNegativeBuffs appears in the list fetched with true, or any of its BlockingBuffs
        /// appears in the list fetched with false.
        /// </summary>
        public bool CanUse()
        {
            if (this.Owner == null)
            {
                Debug.LogError(this.Name + " Consumable Owner == null");
                return false;
            }
            List<Setting> activeBuffTypesByVehile = StaticType.BuffDispatcher.Instance<IBuffDispatcher>().GetActiveBuffTypesByVehile(this.Owner.OwnerID, true);
            if (this.ImpactType == global::RENRELOR.ImpactType.BuffDestroyer)
            {
                for (int i = 0; i < activeBuffTypesByVehile.Count; i++)
                {
                    if ((this.ImpactType == global::RENRELOR.ImpactType.BuffDestroyer) && this.Settings.Contains(activeBuffTypesByVehile[i]))
                    {
                        return true;
                    }
                }
                return false;
            }
            for (int j = 0; j < activeBuffTypesByVehile.Count; j++)
            {
                for (int k = 0; k < this.entity.BlockingNegativeBuffs.Length; k++)
                {
                    if (activeBuffTypesByVehile.Contains(this.entity.BlockingNegativeBuffs[k]))
                    {
                        return false;
                    }
                }
            }
            activeBuffTypesByVehile = StaticType.BuffDispatcher.Instance<IBuffDispatcher>().GetActiveBuffTypesByVehile(this.Owner.OwnerID, false);
            for (int l = 0; l < activeBuffTypesByVehile.Count; l++)
            {
                for (int m = 0; m < this.entity.BlockingBuffs.Length; m++)
                {
                    if (activeBuffTypesByVehile.Contains(this.entity.BlockingBuffs[m]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public CurrencyValue GetPrice(int vehID, bool sell = false) =>
            this.entity.GetPrice(vehID, sell);

        public IUIParameter GetParameter(Setting setting) =>
            this.entity.GetParameter(setting);

        public void Apply(IUnitHangar veh)
        {
            this.entity.Apply(veh);
        }

        public void ChangeStatus(global::RENRELOR.Status newStatus)
        {
            this.status = newStatus;
        }

        /// <summary>
        /// A cooldown Max of 0 or less leaves isCoolDown false, so the item can be used again at
        /// once.
        /// </summary>
        public void StartCoolDown()
        {
            if (this.CoolDown.Max > 0f)
            {
                this.CoolDown.Refresh();
                this.isCoolDown = true;
            }
        }

        /// <summary>
        /// Subtracts frame time from whichever timers are running. When a timer reaches its minimum
        /// it is Reset and the next phase starts. For example, with 3 s active and 10 s cooldown,
        /// the item is active for about 3 s, then cools down for 10 s. Any call that finds both
        /// flags false removes the item from BattleController.
        /// </summary>
        public void TimersUpdate()
        {
            if (this.isActive)
            {
                this.activeTime -= Time.deltaTime;
                if (this.activeTime.Minimum)
                {
                    this.activeTime.Reset();
                    this.StartCoolDown();
                    this.isActive = false;
                }
            }
            if (this.isCoolDown)
            {
                this.CoolDown.Current -= Time.deltaTime;
                if (this.CoolDown.Minimum)
                {
                    this.CoolDown.Reset();
                    this.isCoolDown = false;
                }
            }
            if (!this.isActive && !this.isCoolDown)
            {
                BattleController.RemoveActiveAbility(this);
            }
        }

        public bool HasBuff(Setting buffType) =>
            this.buffsDict.ContainsKey(buffType);

        /// <summary>
        /// Clears both flags without unregistering the item. activeTime gets Refresh, the same call
        /// StartUsing uses to start a countdown, while coolDown gets Reset, the call used when a
        /// countdown ends.
        /// </summary>
        public void Reset()
        {
            this.isCoolDown = false;
            this.isActive = false;
            if (this.coolDown != null)
            {
                this.coolDown.Reset();
            }
            if (this.activeTime != null)
            {
                this.activeTime.Refresh();
            }
        }

        /// <summary>
        /// Rebuilds settings and buffs from the entity, which drops buffs added later through
        /// AddBuff. Amounts, status, timers and the cached coolDown stay as they are.
        /// </summary>
        public void Refresh()
        {
            this.Buffs.Clear();
            this.buffsDict.Clear();
            this.Settings = this.entity.Settings.Clone();
            Buff buff = null;
            for (int i = 0; i < this.entity.Buffs.Count; i++)
            {
                buff = this.entity.Buffs[i].CreateNew();
                buff.MyConsumable = this;
                buff.ConsumableOwnerID = this.entity.ID;
                this.AddBuff(buff);
            }
        }

        public bool HasCamoTypes =>
            this.entity.HasCamoTypes;

        public global::RENRELOR.Status Status =>
            this.status;

        /// <summary>
        /// Setters on these pass-through properties write to the shared entity, so every Consumable
        /// initialised with that entity sees the change.
        /// </summary>
        public ConsumableType Type
        {
            get =>
                this.entity.Type;
            set => 
                this.entity.Type = value;
        }

        public ImpactType ImpactType
        {
            get =>
                this.entity.ImpactType;
            set => 
                this.entity.ImpactType = value;
        }

        public float Discount =>
            0f;

        public Clamper Amount
        {
            get => 
                this.amount;
            set => 
                this.amount = value;
        }

        public string Duration =>
            this.entity.Duration;

        public Clamper AmountBase
        {
            get => 
                this.amountBase;
            set => 
                this.amountBase = value;
        }

        public int SlotID
        {
            get => 
                this.slotID;
            set => 
                this.slotID = value;
        }

        public bool IsGolden =>
            this.entity.IsGolden;

        public ConsumableSlotType SlotType
        {
            get =>
                this.entity.SlotType;
            set => 
                this.entity.SlotType = value;
        }

        public List<int> Units
        {
            get =>
                this.entity.Units;
            set => 
                this.entity.Units = value;
        }

        public List<IUIParameter> UIParameters { get; set; }

        public VehicleController Owner
        {
            get => 
                this.owner;
            set => 
                this.owner = value;
        }

        public Settings Settings
        {
            get =>
                this.settings;
            set => 
                this.settings = value;
        }

        /// <summary>
        /// A new array is built on every read, in Buffs list order, for the changer constructors
        /// that take object[].
        /// </summary>
        public object[] BuffsAsObjectArray
        {
            get
            {
                object[] objArray = new object[this.Buffs.Count];
                for (int i = 0; i < objArray.Length; i++)
                {
                    objArray[i] = this.Buffs[i];
                }
                return objArray;
            }
        }

        public Clamper CoolDown
        {
            get
            {
                // Filled lazily because settings is only in place after Init or Refresh. Later
                // replacements of settings do not update this cached reference.
                if (this.coolDown == null)
                {
                    this.coolDown = this.settings[Setting.Cooldown, false];
                }
                return this.coolDown;
            }
            set => 
                this.coolDown = value;
        }

        public List<Buff> Buffs
        {
            get =>
                this.buffs;
            set => 
                this.buffs = value;
        }

        public Clamper ActiveTime =>
            this.activeTime;

        /// <summary>
        /// Takes the hangar unit's lifetime entry keyed by this instance first, then falls back to
        /// the lifetime set in Init. The Clamper's Current is truncated to int, so 12.9 becomes 12.
        /// </summary>
        public virtual int LifeTime
        {
            get
            {
                int current = 0;
                Clamper clamper = null;
                if (this.unit != null)
                {
                    this.unit.ConsumablesLifeTimes.TryGetValue(this, out clamper);
                    if (clamper != null)
                    {
                        current = (int)clamper.Current;
                    }
                    else
                    {
                        current = (int)this.lifeTime.Current;
                    }
                }
                else
                {
                    current = (int)this.lifeTime.Current;
                }
                return current;
            }
        }

        public int ID =>
            this.entity.ID;

        public string Name
        {
            get =>
                this.entity.Name;
            set => 
                this.entity.Name = value;
        }

        public bool Used =>
            this.used;

        public bool IsVip =>
            this.entity.IsVip;

        public bool IsHidden
        {
            get =>
                this.entity.IsHidden;
            set => 
                this.entity.IsHidden = value;
        }

        public bool IsActive =>
            this.isActive;

        public Sprite Sprite =>
            this.entity.Sprite;

        public Sprite SpritePreview =>
            this.entity.SpritePreview;

        public List<int> RelationShipForTanks =>
            this.entity.RelationShipForTanks;

        public CurrencyValue CurrentPrice =>
            this.entity.CurrentPrice;

        public CurrencyValue SellPrice =>
            this.entity.SellPrice;

        public string Description
        {
            get =>
                this.entity.Description;
            set => 
                this.entity.Description = value;
        }

        public DataKey DataKey =>
            this.entity.DataKey;

        public string KeyParameter =>
            this.entity.KeyParameter;
    }
}
