/*
 * Holds one effect on a vehicle controller: setting values that are added to the controller, added
 * to its installed ammunition, or turned into hit point damage credited to the performer. A
 * template is copied with CreateNew. Begin attaches the copy, hands it to the buff dispatcher and
 * starts its dependent effects. Apply and Revoke change the values, and End revokes timed effects
 * and turns the visual effect off. Each change records the delta it applied so that a revoke
 * removes the same amount. Changed values are shared over Photon, as room properties for bots and
 * as owner player properties for players.
 */
namespace RENRELOR
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Hashtable = ExitGames.Client.Photon.Hashtable;

    [Serializable]
    public class Buff : IUIDeBuff
    {
        [SerializeField] private string icon;
#pragma warning disable CS0169 // Field is never used
        public string name = "new_buff";
#pragma warning restore CS0169 // Field is never used
        [SerializeField] private Setting buffType = Setting.None;
        [Header("Способ изменения параметров")]
        public ImpactType impactType;

        [SerializeField] private Settings settings = new Settings();

        [Header("Изменение параметров в процентах")]
        public bool percentChange;

        public VisualVehicleEffectType visualEffect = VisualVehicleEffectType.None;

        [Space, Header("Зависимые бафы (запускаются вместе с этим)")]
        [SerializeField] private List<Setting> dependentBuffsTypes = new List<Setting>();
#pragma warning disable CS0169 // Field is never used

        [SerializeField] private bool notification;

        public bool addParameters;

        [Header("Негативный эффект (ДеБафф)")]
        public bool isNegative;
        /// <summary>
        /// When set, Apply changes the settings of the installed ammunition instead of the
        /// controller's settings.
        /// </summary>
        public bool forShells;

        /// <summary>
        /// ID of the consumable that supplies this buff's dependent buffs; it stays -1 until
        /// assigned.
        /// </summary>
        [SerializeField]
        private int consumableOwnerId = -1;

        /// <summary>
        /// Set by Begin and copied by CreateNew; Unit and Indicator are casts of this same object.
        /// </summary>
        [NonSerialized] private IBuffController _currentController;

        [NonSerialized] public int changingShellID;
#pragma warning restore CS0169 // Field is never used

        /// <summary>
        /// Player ID of the unit that caused the effect; it is used to credit damage and to find
        /// PerformerUnit.
        /// </summary>
        [NonSerialized] public int performerID = -1;

        /// <summary>
        /// Per-setting delta applied to the controller by the first non-revoke Calculate. A revoke
        /// subtracts it and removes the entry, so apply and revoke have to come in pairs for each
        /// setting.
        /// </summary>
        private readonly Dictionary<Setting, Clamper> cashedVehicleParams = new Dictionary<Setting, Clamper>();

        /// <summary>
        /// For each shell ID, a base value captured on the first percent calculation for that
        /// shell, which is then multiplied by the buff value.
        /// </summary>
        private readonly Dictionary<int, Dictionary<Setting, Clamper>> cashedShellsParams = new Dictionary<int, Dictionary<Setting, Clamper>>();

        /// <summary>
        /// The coroutine returned by the dispatcher when a non-fake buff begins.
        /// </summary>
        [NonSerialized] public Coroutine actionRoutine;

        private IConsumable myConsumable;

        /// <summary>
        /// A fake buff starts its dependents, but Apply returns without changing any value.
        /// </summary>
        private bool isFake;

        private IUnitBehaviour performerUnit;

        private int nativeConsumableID = -1;

        public Buff()
        {
        }

        /// <summary>
        /// Builds a buff from a parsed server dictionary. Missing keys keep the given defaults, and
        /// the enum fields are read as integer values.
        /// </summary>
        public Buff(Dictionary<string, object> dictionary)
        {
            this.name = dictionary.ExtractOrDefault("name", (string)null);
            this.icon = dictionary.ExtractOrDefault("icon", (string)null);

            this.buffType = (Setting)dictionary.ExtractOrDefault("buffType", 0);
            this.impactType = (ImpactType)dictionary.ExtractOrDefault("impactType", 0);
            this.visualEffect = (VisualVehicleEffectType)dictionary.ExtractOrDefault("visualEffect", 0);

            this.percentChange = dictionary.ExtractOrDefault("percentChange", false);
            this.notification = dictionary.ExtractOrDefault("notification", false);
            this.addParameters = dictionary.ExtractOrDefault("addParameters", false);
            this.isNegative = dictionary.ExtractOrDefault("isNegative", false);

            // Dependent buffs.
            List<object> dependentBuffs = dictionary.ExtractOrDefault<List<object>>("dependentBuffs", null);
            if (dependentBuffs != null)
            {
                this.dependentBuffsTypes.Clear();
                for (int i = 0; i < dependentBuffs.Count; i++)
                {
                    Debug.LogFormat("Type of dependent buff:{0}", dependentBuffs[i].GetType());
                    // Each entry must be a boxed long; unboxing any other type, such as a boxed
                    // int, throws InvalidCastException.
                    this.dependentBuffsTypes.Add((Setting)(int)((long)dependentBuffs[i]));
                }
            }

            // Configuring buff.
            List<SettingServer> settings = dictionary.GetSettingsFromResponce();
            // Server settings are added to this buff's own Settings, with the integer key cast to
            // Setting.
            if (settings != null)
            {
                for (int i = 0; i < settings.Count; i++)
                {
                    this.Settings.Add((Setting)settings[i].Setting, settings[i].Value);
                }
            }
        }

        /// <summary>
        /// Casts the controller, so a controller of another type throws InvalidCastException and a
        /// missing controller gives null.
        /// </summary>
        public VehicleController Unit
        {
            get
            {
                return (VehicleController)this.CurrentController;
            }
        }

        public IBuffController CurrentController
        {
            get
            {
                return this._currentController;
            }
        }

        private IUnitBehaviour PerformerUnit
        {
            get
            {
                // Resolved once from performerID through the battle controller and then cached. A
                // later change to performerID does not refresh it, while SetPerformerUnit replaces
                // it directly.
                if (this.performerUnit == null)
                {
                    this.performerUnit = StaticType.BattleController.Instance<IBattleController>().GetUnitByPlayerID(this.performerID);
                }

                return this.performerUnit;
            }
        }

        public bool IsLocal
        {
            get
            {
                switch (this.Type)
                {
                    case Setting.BurningDamage:
                    case Setting.HP:
                    case Setting.OneShotProbability:
                        return true;
                }

                return false;
            }
        }

        public bool IsFake
        {
            get
            {
                return this.isFake;
            }
        }

        public IConsumable MyConsumable
        {
            get
            {
                return this.myConsumable;
            }

            set
            {
                this.myConsumable = value;
            }
        }

        public Settings Settings
        {
            get
            {
                return this.settings;
            }
        }

        public int ConsumableOwnerID
        {
            get
            {
                return this.consumableOwnerId;
            }

            set
            {
                this.consumableOwnerId = value;
            }
        }

        public Setting Type
        {
            get
            {
                return this.buffType;
            }
        }

        public int ID
        {
            get
            {
                return (int)this.buffType;
            }
        }

        public string Description
        {
            get
            {
                return this.name;
            }
        }

        public string NameIcon
        {
            get
            {
                return this.icon;
            }
        }

        public float Time
        {
            get
            {
                // The duration is the Max of the Duration setting, not its current value.
                return this.Settings[Setting.Duration, false].Max;
            }
        }

        public bool Notification
        {
            get
            {
                return this.notification;
            }
        }

        public List<Setting> DependentBuffsTypes
        {
            get
            {
                return this.dependentBuffsTypes;
            }
        }

        public IUnitIndicator Indicator
        {
            get
            {
                return (IUnitIndicator)this.CurrentController;
            }
        }

        public Buff CreateNew()
        {
            // Settings are cloned, so the copy can be changed and revoked on its own. The
            // dependent type list, consumable and controller are shared by reference, and the
            // cached deltas start empty.
            var buff = new Buff
            {
                settings = this.Settings.Clone(),
                percentChange = this.percentChange,
                impactType = this.impactType,
                name = this.name,
                visualEffect = this.visualEffect,
                notification = this.Notification,
                icon = this.icon,
                isNegative = this.isNegative,
                addParameters = this.addParameters,
                buffType = this.buffType,
                consumableOwnerId = this.consumableOwnerId,
                dependentBuffsTypes = this.dependentBuffsTypes,
                MyConsumable = this.MyConsumable,
                _currentController = this.CurrentController,
                isFake = this.IsFake
            };
            // Only the resolved performer unit is carried over; performerID keeps its default of
            // -1 in the copy.
            buff.SetPerformerUnit(this.PerformerUnit);
            return buff;
        }

        public void SetPerformerUnit(IUnitBehaviour unit)
        {
            this.performerUnit = unit;
        }

        public void SetFake(bool val)
        {
            this.isFake = val;
        }

        public void Begin(IBuffController controller, bool fake = false)
        {
            // The controller and the fake flag are set first because the dispatcher, Apply and the
            // dependent buffs all read them.
            this._currentController = controller;
            this.isFake = fake;
            // Any visual effect other than None turns on the burning FX target, and End turns the
            // same target off.
            if (this.visualEffect != VisualVehicleEffectType.None)
            {
                ((IUnitBehaviour)controller).SendMessageToFX(Message.EffectRequest, new object[] { EffectTarget.Burning, true });

            }

            if (this.isFake)
            {
                this.BeginDependentBuffs();
            }
            else
            {
                // Only a real buff goes to the dispatcher, which returns the coroutine kept in
                // actionRoutine; a fake buff only starts its dependents.
                this.actionRoutine = StaticContainer.Get<IBuffDispatcher>(StaticType.BuffDispatcher).StartBuff(this);
                this.BeginDependentBuffs();
            }
        }

        private void BeginDependentBuffs()
        {
            // Each dependent type is looked up on the consumable given by ConsumableOwnerID, and
            // types it lacks give null and are skipped. Dependents inherit the owner, performer,
            // controller and fake flag of this buff.
            IBuffDispatcher dispatcher = (IBuffDispatcher)StaticType.BuffDispatcher.Instance();
            for (int i = 0; i < this.DependentBuffsTypes.Count; i++)
            {
                Buff dependetBuff = ((IConsumable)StaticContainer.MainData.GetConsumableByID(this.ConsumableOwnerID)).GetBuff(this.DependentBuffsTypes[i], true);
                if (dependetBuff != null)
                {
                    dependetBuff.ConsumableOwnerID = this.ConsumableOwnerID;
                    dependetBuff.performerID = this.performerID;
                    dispatcher.AddBuff(this.CurrentController, dependetBuff, this.isFake);
                }
            }
        }

        /// <summary>
        /// Applies every setting of this buff to the unit or, with revoke true, removes it. Fake
        /// buffs and buffs without a vehicle controller change nothing, and buffs marked forShells
        /// go to the installed ammunition instead.
        /// </summary>
        public void Apply(bool revoke = false)
        {
            if (this.isFake)
            {
                return;
            }

            if (this.Unit == null)
            {
                Debug.LogError("Buff " + this.name + "(" + this.ID + "), changingVehicle == null");
                return;
            }

            if (this.forShells)
            {
                this.ApplyToShells(revoke);
                return;
            }

            for (int i = 0; i < this.Settings.Count; i++)
            {
                Clamper buffParam = this.Settings[i];
                if (buffParam == null)
                {
                    continue;
                }

                RENRELOR.Setting settingName = this.Settings.GetName(i);
                // With addParameters, a setting the controller lacks is first created empty, so
                // the indexer in the switch finds it.
                if (this.addParameters && !this.CurrentController.Settings.Contains(settingName))
                {
                    this.CurrentController.Settings.AddUnsafe(settingName, new Clamper());
                }

                switch (settingName)
                {
                    case Setting.BurningDamage:
                        {
                            // Burning damage becomes an HP delta capped at the current armor and
                            // is dealt through ChangeHP, rather than summed into the HP setting.
                            Clamper delta = this.Calculate(Setting.HP, Unit.HPSystem.Settings[Setting.HP, false], buffParam, revoke, true);
                            if (!revoke)
                            {
                                this.ChangeHP(delta);
                            }
                            break;
                        }

                    case Setting.DamageAbsorption:
                        this.Calculate(Setting.DamageAbsorption, this.CurrentController.Settings[Setting.DamageAbsorption, false], buffParam, revoke);
                        // Players publish under a fixed key in their player properties, while bots
                        // publish through the room.
                        this.SetCustomProperties(!this.Unit.IsBot ? "da" : string.Empty, this.CurrentController.Settings[Setting.DamageAbsorption, false].Current);
                        break;

                    case Setting.DamageAbsorptionProbability:
                        this.Calculate(Setting.DamageAbsorptionProbability, this.CurrentController.Settings[Setting.DamageAbsorptionProbability, false], buffParam, revoke);
                        this.SetCustomProperties(!this.Unit.IsBot ? "dap" : string.Empty, this.CurrentController.Settings[Setting.DamageAbsorptionProbability, false].Current);
                        break;

                    case Setting.TurretSpeed:
                        this.Calculate(Setting.TurretSpeed, this.CurrentController.Settings[Setting.TurretSpeed, false], buffParam, revoke);
                        // Turret speed, moving speed and fire rate are published only for bots,
                        // under the bot's own key.
                        if (this.Unit.IsBot)
                        {
                            this.SetCustomProperties(!this.Unit.IsBot ? "tsp" : this.Unit.KeyForBotTurretSpeed, this.Unit.Settings[Setting.TurretSpeed, false].Current);
                        }

                        break;

                    case Setting.OneShotProbability:
                        {
                            // Ignores the buff's own value and sends a fixed Clamper down the same
                            // damage path as burning damage.
                            Clamper delta = this.Calculate(Setting.HP, Unit.HPSystem.Settings[Setting.HP, false], new Clamper(-2, -2, -2), revoke, true);
                            if (!revoke)
                            {
                                this.ChangeHP(delta);
                            }
                            break;
                        }

                    case Setting.DebuffTimeСutter:
                        {
                            this.Calculate(Setting.DebuffTimeСutter, this.CurrentController.Settings[Setting.DebuffTimeСutter, false], buffParam, revoke);
                            this.SetCustomProperties(!this.Unit.IsBot ? "dtc" : string.Empty, this.CurrentController.Settings[Setting.DebuffTimeСutter, false].Current);
                            break;
                        }

                    case Setting.None:
                        break;

                    case Setting.MovingSpeed:
                        this.Calculate(Setting.MovingSpeed, this.CurrentController.Settings[Setting.MovingSpeed, false], buffParam, revoke);
                        if (this.Unit.IsBot)
                        {
                            this.SetCustomProperties(!this.Unit.IsBot ? "sp" : this.Unit.KeyForBotSpeed, this.Unit.MovingSpeed);
                        }

                        break;

                    case Setting.RPM:
                        this.Calculate(Setting.RPM, this.CurrentController.Settings[Setting.RPM, false], buffParam, revoke);
                        if (this.Unit.IsBot)
                        {
                            this.SetCustomProperties(!this.Unit.IsBot ? "rf" : this.Unit.KeyForBotRoF, this.Unit.ROF);
                        }

                        break;

                    case Setting.HP:
                        // Without getDamageDelta, Calculate deals the HP change itself through
                        // ChangeHP, and then the remaining armor is published.
                        this.Calculate(Setting.HP, this.Unit.HPSystem.Settings[Setting.HP, false], buffParam, revoke);
                        this.SetCustomProperties(!this.Unit.IsBot ? "hl" : this.Unit.KeyForBotHealth, this.Unit.HPSystem.Armor);
                        break;

                    case Setting.Damage:
                        this.Calculate(Setting.Damage, this.CurrentController.Settings[Setting.Damage, false], buffParam, revoke);
                        // The published value is the Max of this buff's own Damage setting, not
                        // the controller's total.
                        this.SetCustomProperties(!this.Unit.IsBot ? "at" : this.Unit.KeyForBotAttack, (int)this.Settings[Setting.Damage, false].Max);
                        break;

                    default:
                        // Any other setting is only summed into or subtracted from the
                        // controller's setting, and nothing is published.
                        this.Calculate(settingName, this.CurrentController.Settings[settingName, false], buffParam, revoke);
                        break;
                }
            }
        }

        public void ApplyToShells(bool revoke = false)
        {
            // Each ammunition consumable gets every buff setting it has a matching name for, and
            // with addParameters missing names are added first. Each match is set to the result of
            // CalculateForWeapon.
            List<IConsumableBattle> shells = this.Unit.InstalledBattleConsumables.GetListBySlotType<IConsumableBattle>(ConsumableSlotType.Ammunition);

            for (int i = 0; i < shells.Count; i++)
            {
                IConsumableBattle shell = shells[i];
                for (int j = 0; j < this.Settings.Count; j++)
                {
                    RENRELOR.Setting settingName = this.Settings.GetName(j);
                    if (this.addParameters && !shell.Settings.Contains(settingName))
                    {
                        shell.Settings.Add(settingName, new Clamper());
                    }

                    for (int k = 0; k < shell.Settings.Count; k++)
                    {
                        if (shell.Settings.GetName(k) == this.Settings.GetName(j))
                        {
                            Debug.LogError("Изменен параметр снаряда: " + shell.Name + ", " + this.Settings.GetName(j) + ", " + shell.Settings[k].Current + " / " + this.Settings[j]);
                            shell.Settings[k].Set(this.CalculateForWeapon(this.Settings.GetName(j), shell.Settings[k], this.Settings[j], shell.ID, revoke));
                        }
                    }
                }
            }
        }

        private void SetCustomProperties(string propertyKey, object value)
        {
            // Bot values go to the room properties. A player's values go to the owner of the
            // unit's PhotonView, and nothing is sent when there is no view or no owner.
            if (this.Unit.IsBot)
            {
                Room room = PhotonNetwork.room;
                Hashtable customProperties = new Hashtable { { propertyKey, value } };
                room.SetCustomProperties(customProperties);
            }
            else if (this.Unit.PhotonView != null && this.Unit.PhotonView.owner != null)
            {
                PhotonPlayer player = this.Unit.PhotonView.owner;
                Hashtable customProperties = new Hashtable { { propertyKey, value } };
                player.SetCustomProperties(customProperties);
            }
        }

        /// <summary>
        /// Returns the delta for one setting. The buff value is cloned and scaled by the original
        /// when percentChange is set, then stored in cashedVehicleParams if the setting has no
        /// entry yet. A revoke subtracts the stored delta, not a new one, so a percent change is
        /// removed in full even if the original has changed since.
        /// </summary>
        private Clamper Calculate(Setting paramName, Clamper origParam, Clamper buffParam, bool revoke = false, bool getDamageDelta = false)
        {
            Clamper calculatedBuffParam = buffParam.Clone();

            // CHECK FOR HP - HP cant be user characteristic.
            if (paramName == Setting.HP)
            {
                // HP is worked on a copy, so here only ChangeHP changes the unit's hit points,
                // never Summ or Subtract.
                origParam = origParam.Clone();
            }

            if (this.percentChange)
            {
                calculatedBuffParam.Multiply(origParam);
            }

            if (!this.cashedVehicleParams.ContainsKey(paramName))
            {
                this.cashedVehicleParams[paramName] = calculatedBuffParam;
            }

            if (revoke)
            {
                origParam.Subtract(this.cashedVehicleParams[paramName]);
                this.cashedVehicleParams.Remove(paramName);
            }
            else
            {
                if (paramName == Setting.HP)
                {
                    if (getDamageDelta)
                    {
                        // The damage is capped at the remaining armor: with 30 armor and a delta
                        // of 50, the returned delta becomes 30.
                        if (this.Unit.HPSystem.Armor < (int)(float)calculatedBuffParam)
                        {
                            calculatedBuffParam.Set(this.Unit.HPSystem.Armor);
                        }
                        
                        return calculatedBuffParam;
                    }
                    else
                    {
                        this.ChangeHP(calculatedBuffParam, true);
                    }
                }
                else
                {
                    origParam.Summ(calculatedBuffParam);
                }
            }
            
            return calculatedBuffParam;
        }

        private void ChangeHP(Clamper delta, bool heal = false)
        {
            // Damage drops the sign and the fraction, so -12.7 deals 12; an HP buff heals by a positive value.
            int hpDelta = heal ? -(int)delta.Current : (int)Mathf.Abs(delta.Current);
            if (this.PerformerUnit != null)
            {
                // When a performer exists, the damage is capped at the remaining armor and
                // credited to that performer, with the consumable ID or -1 if there is no
                // consumable. Hit points are changed afterwards whether or not a performer was
                // found.
                if (this.Unit.HPSystem.Armor < hpDelta)
                {
                    hpDelta = this.Unit.HPSystem.Armor;
                }

                this.PerformerUnit.GiveDamage(this.Unit.UnitBattle.ID, hpDelta, this.MyConsumable != null ? this.myConsumable.ID : -1);
                if (this.MyConsumable == null)
                {
                    Debug.LogError(this.name + " MyCons == NULL");
                }
            }
            else
            {
                Debug.LogError("PerformerUnit == null, " + this.name + ", delta: " + hpDelta);
            }
            
            this.Unit.ChangeHitPoints(this.performerID, hpDelta, this.Unit.Position, GunShellInfo.ShellType.Buff, false);
        }

        private Clamper CalculateForWeapon(Setting paramName, Clamper origParam, Clamper buffParam, int shellID, bool revoke = false)
        {
            // Without percentChange, the buff value is added or subtracted as it is.
            Clamper calcBuffParam = buffParam;
            if (this.percentChange)
            {
                // The base for a shell is captured only on its first percent calculation. Its
                // product with buffParam is the amount added or taken away, so apply and revoke
                // use the same amount.
                if (!this.cashedShellsParams.ContainsKey(shellID))
                {
                    this.cashedShellsParams.Add(shellID, new Dictionary<Setting, Clamper>());
                }

                if (!this.cashedShellsParams[shellID].ContainsKey(paramName))
                {
                    this.cashedShellsParams[shellID].Add(paramName, origParam.Clone());
                }

                calcBuffParam = this.cashedShellsParams[shellID][paramName] * buffParam;
            }

            if (revoke)
            {
                origParam.Subtract(calcBuffParam);
            }
            else
            {
                origParam.Summ(calcBuffParam);
            }

            // origParam is changed in place and also returned, and the caller then Sets the
            // shell's setting to it.
            return origParam;
        }

        public void Revoke()
        {
            // With no controller there is nothing to undo.
            if (this.CurrentController == null)
            {
                return;
            }

            this.Apply(true);
        }

        public void End()
        {
            // Only timed effects are undone at the end; other impact types keep their changes.
            if (this.impactType == ImpactType.Timer)
            {
                this.Revoke();
            }

            //// Vehicle effect
            if (this.visualEffect != VisualVehicleEffectType.None)
            {
                this.Unit.SendMessageToFX(Message.EffectRequest, new object[] { EffectTarget.Burning, false });
            }
        }

        /// <summary>
        /// Copies new values into the settings this buff already has; settings it lacks are ignored
        /// rather than added.
        /// </summary>
        public void Refresh(Settings parameters)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                RENRELOR.Setting setting = parameters.GetName(i);
                if (this.Settings[setting, false] != null)
                {
                    this.Settings[setting, false].Set(parameters[setting, false]);
                }
            }
        }
    }
}
