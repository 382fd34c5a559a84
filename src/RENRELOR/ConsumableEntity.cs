/*
 * A ScriptableObject asset that describes one consumable: its kind, slot, per-unit prices, setting
 * multipliers, buffs and the settings that block its use. The hangar members work out how these
 * multipliers would change the selected unit. They read the unit's UnconsumabledSettings as the
 * base and account for whatever consumable the unit already has installed. Prices are looked up by
 * unit ID, and the getters use the selected hangar unit from StaticContainer.MainData. The runtime
 * operations (Use, ChangeAmount, SetActive, ChangeStatus, Init, TimersUpdate) only log an error.
 * GetWorkConsumable builds a separate Consumable initialised from this asset.
 */
namespace RENRELOR
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    [CreateAssetMenu(menuName = "RENRELOR/Consumable")]
    public class ConsumableEntity : ScriptableObject, IConsumableEntity, IConsumableHangar, IConsumableBattle, IUIConsumable, IConsumable, IUIItemBottom, IUIItem
    {
        [Header("Вид расходника")]
        [SerializeField]
        protected ConsumableType type;
        [Header("Тип воздействия")]
        [SerializeField]
        private ImpactType impactType;
        [Header("Тип слота")]
        [SerializeField]
        private ConsumableSlotType slotType;
        [Header("Цена покупки")]
        [SerializeField]
        private Currency currentPrice;
        [SerializeField]
        private string name = "new_consumable";
        [SerializeField]
        private int id = -1;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private Status status = RENRELOR.Status.Unlocked;
        /// <summary>
        /// Each entry pairs a list of unit IDs with a buy and sell price. GetPrice takes the first
        /// entry whose Units contains the unit, and IsGolden checks only entry 0.
        /// </summary>
        [SerializeField]
        private ConsumablePriceInfo[] prices = new ConsumablePriceInfo[0];
        /// <summary>
        /// SpritePreview shows previews[0] when the array is non-empty, otherwise the sprite loaded
        /// from icon.
        /// </summary>
        [SerializeField]
        protected Sprite[] previews;
        /// <summary>
        /// Not serialized, so it is not stored in the asset. It starts at -1 until SlotID is set.
        /// </summary>
        private int slotID = -1;
        /// <summary>
        /// Defaults to a Clamper built from -1. The Amount setter still assigns the value but logs
        /// an error first.
        /// </summary>
        [SerializeField]
        private Clamper amount = new Clamper(-1f);
        [SerializeField]
        private Clamper amountBase = new Clamper(-1f);
        [SerializeField]
        protected string icon = string.Empty;
        [Header("Баффы")]
        [SerializeField]
        private List<Buff> buffs = new List<Buff>();
        [Header("Параметры")]
        [SerializeField]
        protected Settings settings = new Settings();
        [Header("ДЕбаффы, блокирующие использование")]
        [SerializeField]
        private Setting[] blockingNegativeBuffs = new Setting[0];
        [Header("Баффы, блокирующие использование")]
        [SerializeField]
        private Setting[] blockingBuffs = new Setting[0];
        [SerializeField]
        protected ObscuredBool isHidden;
        [SerializeField]
        protected ObscuredBool isVip;
        [SerializeField]
        private bool showNotification;
        /// <summary>
        /// The same list instance is returned by both Units and RelationShipForTanks.
        /// </summary>
        [SerializeField]
        private List<int> units;
        /// <summary>
        /// Not assigned anywhere in this class. LifeTime truncates its Max to an int, and
        /// DecalEntity overrides LifeTime with its own field.
        /// </summary>
        private Clamper lifeTime = Clamper.Zero;

        /// <summary>
        /// The text depends on the slot type. Consumables return empty when there is no Duration
        /// setting. When there is one, its Max above 8.6E+07 gives the "UI_Infinity" key; otherwise
        /// the value is rounded and formatted, so 90.4 becomes GetTimeString(90). Provisions and
        /// Equipment return fixed keys, and any other slot returns empty.
        /// </summary>
        public virtual string Duration
        {
            get
            {
                string str = string.Empty;
                switch (SlotType)
                {
                    case ConsumableSlotType.Consumables:
                        if (!Settings.Contains(Setting.Duration))
                            return str;
                        return Settings[Setting.Duration].Max > 8.6E+07f ? "UI_Infinity" : TELMERIOTools.GetTimeString(Mathf.RoundToInt(Mathf.RoundToInt(Settings[Setting.Duration].Max)));
                    case ConsumableSlotType.Provisions:
                        return "UI_Duration_Provisions";
                    case ConsumableSlotType.Equipment:
                        return "UI_Infinity";
                    default:
                        return str;
                }
            }
        }

        public bool ShowNotification
        {
            get { return showNotification; }
            set { showNotification = value; }
        }

        public ImpactType ImpactType
        {
            get { return impactType; }
            set { impactType = value; }
        }

        public List<int> Units
        {
            get { return units; }
            set { units = value; }
        }

        public bool IsActive
        {
            get { return false; }
        }

        /// <summary>
        /// Builds one UI row per setting of the ModelsDispatcher's selected unit that also appears
        /// in DisplayingParameters. Damage expands into one row per ammunition through GetDamage. A
        /// setting this consumable modifies gets a preview change (unDelta) and the raw multiplier.
        /// Any other setting gets a row with zero changes.
        /// </summary>
        public virtual List<IUIParameter> UIParameters
        {
            get
            {
                List<IUIParameter> iuiParameterList = new List<IUIParameter>();
                IUnitHangar unitHangar = StaticContainer.MainData.GetUnitHangar(StaticContainer.Get<IModelsDispatcher>(StaticType.ModelsDispatcher).SelectedUnit);
                for (int index = 0; index < unitHangar.Settings.Count; ++index)
                {
                    Setting name = unitHangar.Settings.GetName(index);
                    if (StaticContainer.MainData.DisplayingParameters.Contains(name))
                    {
                        if (name == Setting.Damage)
                        {
                            iuiParameterList.AddRange(GetDamage(unitHangar));
                        }
                        else
                        {
                            Clamper clamper1 = unitHangar.Settings[name];
                            Clamper clamper2 = unitHangar.UnconsumabledSettings[name];
                            float unDelta;
                            if (Settings.Contains(name) && !Settings[name].IsZero)
                            {
                                // The installed consumable is looked up by this asset's own ID, so
                                // a hit means the same item is already fitted.
                                IConsumable consumable = unitHangar.InstalledConsumables.GetByID(ID);
                                if (consumable != null)
                                {
                                    if (consumable.ID != ID)
                                    {
                                        // The installed item's bonus is stripped from the base
                                        // first (GetUnDelta with true). This item's delta is then
                                        // applied to that stripped value, and the installed item's
                                        // removal change (false) is added to it.
                                        Clamper cur = new Clamper(consumable.GetUnDelta(name, clamper2 + consumable.GetDelta(name, clamper2), true));
                                        unDelta = GetDelta(name, cur).Max + consumable.GetUnDelta(name, clamper2 + consumable.GetDelta(name, clamper2), false);
                                    }
                                    else
                                        unDelta = GetUnDelta(name, clamper2 + GetDelta(name, clamper2), false);
                                }
                                else
                                    unDelta = GetDelta(name, clamper2).Max;
                                // The bar runs from 0 to the unit's maximum for this setting, with
                                // the current value in the middle.
                                Clamper clamper3 = new Clamper(0.0f, clamper1.Max, unitHangar.GetMaxParameter(name));
                                float max = Settings[name].Max;
                                iuiParameterList.Add(new UIParameter(clamper3, unDelta, max, (float)GetDelta(name, clamper2), name));
                            }
                            else
                                iuiParameterList.Add(new UIParameter(new Clamper(0.0f, unitHangar.Settings[name].Max, unitHangar.GetMaxParameter(name)), 0.0f, 0.0f, 0.0f, name));
                        }
                    }
                }
                return iuiParameterList;
            }
        }

        /// <summary>
        /// Returns the first matching setting wrapped with zero changes. When nothing matches, it
        /// returns a default UIParameter instead of null.
        /// </summary>
        public IUIParameter GetParameter(Setting setting)
        {
            for (int index = 0; index < settings.Count; ++index)
            {
                if (Settings.GetName(index) == setting)
                    return new UIParameter(Settings[index], 0.0f, 0.0f, 0.0f, setting);
            }
            return new UIParameter();
        }

        public Clamper GetRealDamage(IUnitHangar veh)
        {
            return veh.GetDamageByShell(this, true);
        }

        /// <summary>
        /// Recovers the value before a multiplicative bonus. For example, with cur.Max 110 and a
        /// multiplier of 0.1, 110 / 1.1 = 100 is returned when origValue is true. When origValue is
        /// false the result is the removal change, 100 - 110 = -10. It indexes Settings directly,
        /// so paramName must be one of this asset's settings.
        /// </summary>
        public virtual float GetUnDelta(Setting paramName, Clamper cur, bool origValue = false)
        {
            return cur.Max / (1f + Settings[paramName].Max) - (!origValue ? cur.Max : 0.0f);
        }

        /// <summary>
        /// Produces one row per ammunition consumable of the unit. The bar spans 0 to the selected
        /// hangar unit's maximum damage. With a Damage setting, num1 is the absolute gain and num2
        /// is the relative gain: for a shell damage of 200 and a gain of 20, (200 + 20) / 200 - 1 =
        /// 0.1. The gain is shown negated when the unit already has this item Bought.
        /// </summary>
        public virtual List<IUIParameter> GetDamage(IUnitHangar veh)
        {
            List<UIParameter> uiParameterList = new List<UIParameter>();
            List<IConsumableHangar> list = StaticContainer.MainData.GetConsumablesByUnit(veh.ID, ConsumableSlotType.Ammunition).Cast<IConsumableHangar>().ToList();
            for (int index = 0; index < list.Count; ++index)
            {
                IConsumableHangar hangar = list[index];
                float num1 = 0.0f;
                float num2 = 0.0f;
                Clamper cur = veh.GetDamageByShell(hangar, true);
                Clamper clamper = new Clamper(0.0f, cur.Max, StaticContainer.MainData.SelectedHangarUnit.GetMaxParameter(Setting.Damage));
                if (Settings.Contains(Setting.Damage))
                {
                    num1 = GetDelta(Setting.Damage, cur).Max;
                    num2 = (cur.Max + num1) / cur.Max - 1f;
                }
                uiParameterList.Add(new UIParameter(clamper, veh.GetConsumableStatus(ID) != RENRELOR.Status.Bought ? num1 : -num1, num2, num1, !hangar.IsGolden ? Setting.AmmoAmount : Setting.GoldenAmmoAmount));
            }
            return uiParameterList.Cast<IUIParameter>().ToList();
        }

        public Setting[] BlockingNegativeBuffs
        {
            get { return blockingNegativeBuffs; }
        }

        public Setting[] BlockingBuffs
        {
            get { return blockingBuffs; }
        }

        /// <summary>
        /// Copies the buff references into a new array on every call, keeping their order.
        /// </summary>
        public object[] BuffsAsObjectArray
        {
            get
            {
                object[] objArray = new object[buffs.Count];
                for (int index = 0; index < objArray.Length; ++index)
                    objArray[index] = buffs[index];
                return objArray;
            }
        }

        public int ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsVip
        {
            get { return isVip; }
            set { isVip = value; }
        }

        public virtual Sprite Sprite
        {
            get { return icon.LoadSprite(); }
        }

        public ConsumablePriceInfo[] Prices
        {
            get { return prices; }
            set { prices = value; }
        }

        public virtual Sprite SpritePreview
        {
            // The array is checked for both null and empty before indexing. In either case the
            // main icon sprite is used.
            get { return previews != null && previews.Length != 0 ? previews[0] : Sprite; }
        }

        public virtual bool HasCamoTypes { get; set; }

        public Status Status
        {
            get { return status; }
        }

        public bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        public ConsumableType Type
        {
            get { return type; }
            set { type = value; }
        }

        public Clamper Amount
        {
            get { return amount; }
            set
            {
                // The value is still stored after the error is logged.
                Debug.LogError("Amount set in Entity!!!");
                amount = value;
            }
        }

        public Clamper AmountBase
        {
            get { return amountBase; }
            set
            {
                Debug.LogError("AmountBase set in Entity!!!");
                amountBase = value;
            }
        }

        public float Discount
        {
            get { return 0.0f; }
        }

        public int SlotID
        {
            get { return slotID; }
            set { slotID = value; }
        }

        public bool IsGolden
        {
            // Only the first price entry decides this. With no entries the result is false.
            get { return prices.Length != 0 && prices[0].Price.Type == CurrencyType.Gold; }
        }

        public virtual ConsumableSlotType SlotType
        {
            get { return slotType; }
            set { slotType = value; }
        }

        public string Description
        {
            // A null or empty description falls back to the "No_Description" key.
            get { return !string.IsNullOrEmpty(description) ? description : "No_Description"; }
            set { description = value; }
        }

        public List<int> RelationShipForTanks
        {
            get { return units; }
        }

        public virtual CurrencyValue CurrentPrice
        {
            // Uses the buy price for the unit currently selected in the hangar. When that unit has
            // no entry, GetPrice logs an error and returns a default value.
            get { return GetPrice(StaticContainer.MainData.SelectedHangarUnit.ID); }
        }

        public CurrencyValue SellPrice
        {
            get { return GetPrice(StaticContainer.MainData.SelectedHangarUnit.ID, true); }
        }

        public Settings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public Clamper CoolDown
        {
            // A new Clamper is built from -1 on each read.
            get { return new Clamper(-1f); }
        }

        public Clamper ActiveTime
        {
            get
            {
                Debug.LogError("Get ActiveTime from Entity! O_o " + name);
                return new Clamper();
            }
        }

        public VehicleController Owner { get; set; }

        public List<Buff> Buffs
        {
            get { return buffs; }
            set { buffs = value; }
        }

        /// <summary>
        /// Returns the price from the first entry that lists vehID, choosing the sell price when
        /// sell is true. When no entry matches, it logs the consumable ID, the unit ID and the
        /// unit's name, then returns a default CurrencyValue.
        /// </summary>
        public CurrencyValue GetPrice(int vehID, bool sell = false)
        {
            for (int index = 0; index < prices.Length; ++index)
            {
                if (prices[index].Units.Contains(vehID))
                    return !sell ? prices[index].Price : prices[index].SellPrice;
            }
            Debug.LogErrorFormat(this, "Consumable '{0}' does not contain price for unit '[{1}] - {2}'! ", ID, vehID, StaticContainer.MainData.GetUnitHangar(vehID).Name);
            return new CurrencyValue();
        }

        /// <summary>
        /// Matches the first buff of the given type. With clone true the caller receives
        /// CreateNew() rather than the stored instance. Null is returned when no buff has that
        /// type.
        /// </summary>
        public Buff GetBuff(Setting type, bool clone = true)
        {
            for (int index = 0; index < buffs.Count; ++index)
            {
                if (buffs[index].Type == type)
                    return !clone ? buffs[index] : buffs[index].CreateNew();
            }
            return null;
        }

        /// <summary>
        /// Only logs an error. The asset keeps no runtime count here.
        /// </summary>
        public void ChangeAmount(int delta)
        {
            Debug.LogError("ChangeAmount in Entity!! o_O " + name);
        }

        public void Use()
        {
            Debug.LogError("Use in Entity!! " + name);
        }

        public void SetActive(bool val)
        {
            Debug.LogError("SetActive in Entity!! " + name);
        }

        public void ChangeStatus(Status newStatus)
        {
            Debug.LogError("ChangeStatus in Entity!! " + name);
        }

        public virtual DataKey DataKey
        {
            get { return DataKey.BuyConsumable; }
        }

        public virtual string KeyParameter
        {
            get { return "consumableId"; }
        }

        public virtual int LifeTime
        {
            get { return (int)lifeTime.Max; }
        }

        public bool Used
        {
            get
            {
                Debug.LogError("Try get Used in Entity!! " + name);
                return false;
            }
        }

        public void TimersUpdate()
        {
            Debug.LogError("TimersUpdate: " + Name);
        }

        public bool HasBuff(Setting buffType)
        {
            // Passes clone false, so a presence check creates no new buff.
            return GetBuff(buffType, false) != null;
        }

        public bool CanUse()
        {
            Debug.LogError("CanUse in Entity!! " + name);
            return false;
        }

        public void Init(IConsumableEntity _entity)
        {
            Debug.LogError("Init in Entity!! " + name);
        }

        /// <summary>
        /// Delegates to a freshly built working consumable on every call.
        /// </summary>
        public List<IUIParameter> GetAppliedDeltas(IUnitHangar veh)
        {
            return GetWorkConsumable().GetAppliedDeltas(veh);
        }

        public Clamper GetDelta(Setting paramName, Clamper origValue)
        {
            for (int index = 0; index < Settings.Count; ++index)
            {
                if (Settings.GetName(index) == paramName)
                    return Settings[index] * origValue;
            }
            return Clamper.Zero;
        }

        /// <summary>
        /// For each non-null setting, an absent or zero unit value is replaced by this asset's own
        /// clamper. Otherwise the unit's current value gains base times multiplier. For example,
        /// with a base of 100 and a multiplier of 0.1 the current value goes from 100 to 110, and a
        /// second call adds again from the same base.
        /// </summary>
        public virtual void Apply(IUnitHangar veh)
        {
            for (int index = 0; index < settings.Count; ++index)
            {
                Clamper clamper = this.settings[index];
                if (clamper != null)
                {
                    Setting name = this.settings.GetName(index);
                    if (!veh.Settings.Contains(name) || veh.Settings[name].IsZero)
                        veh.Settings.Add(name, clamper);
                    else
                        veh.Settings[name].Set(veh.Settings[name] + veh.UnconsumabledSettings[name] * this.settings[index]);
                }
            }
        }

        public virtual Sprite GetSpritePreview(int camoType)
        {
            return null;
        }

        public Settings GetDeltas(IUnitHangar veh)
        {
            // Works on a clone of this asset's settings. Each entry other than Duration is
            // multiplied in place by the unit's base value, but only when the unit has that
            // setting and neither value is zero. Any other entry keeps its raw multiplier.
            Settings settings = this.settings.Clone();
            for (int index = 0; index < settings.Count; ++index)
            {
                Clamper origValue = settings[index];
                if (origValue != null)
                {
                    Setting key = settings.GetName(index);
                    if (key != Setting.Duration && veh.Settings.Contains(key) && (!origValue.IsZero && !veh.Settings[key].IsZero))
                        origValue.Multiply(veh.UnconsumabledSettings[key]);
                }
            }
            return settings;
        }

        public IConsumable GetWorkConsumable()
        {
            // A new Consumable is created on each call and initialised from this asset.
            Consumable consumable = new Consumable();
            consumable.Init(this);
            return consumable;
        }

        public virtual void Load(int unitID)
        {
            // Passes this asset to the data container to apply for the given unit. DecalEntity
            // routes this to ApplyDecal instead.
            ExtensionMethods.Instance<IDataContainer>(StaticType.DataContainer).ApplyConsumable(unitID, this);
        }

        public void Reset()
        {
        }

        public void Refresh()
        {
        }

        public void SetUnit(IUnitHangar _unit)
        {
        }

        public void AddBuff(Buff buff)
        {
        }

        /// <summary>
        /// Does nothing in the base class. DecalEntity overrides it to fill its fields from a
        /// dictionary.
        /// </summary>
        public virtual void LoadFromDictionary(Dictionary<string, object> dict)
        {
        }
    }
}
