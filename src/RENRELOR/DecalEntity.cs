/*
 * A decal variant of the consumable asset. It always reports the Decals slot and has its own data
 * key and key parameter. Its lifetime is scaled from a single numeric field, and its price comes
 * from a list indexed by the selected unit's vehicle group. LoadFromDictionary fills the gain
 * fields and also adds each gain as a Settings entry, so the inherited delta and apply logic work
 * on them. The UI previews compare against the consumable installed in slot 1 rather than looking
 * one up by ID.
 */
namespace RENRELOR
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CodeStage.AntiCheat.ObscuredTypes;
    using UnityEngine;

    [CreateAssetMenu(menuName = "RENRELOR/Decal")]
    public class DecalEntity : ConsumableEntity, IDecal, IBodyKit
    {
        [SerializeField]
        private Vector2 tiling = new Vector2(1f, 1f);
        [Space][Header("!!!DEBUG!!!")]
        [SerializeField]
        private ObscuredInt availabilityLevel;
        [SerializeField]
        private ObscuredInt position;
        /// <summary>
        /// Duration and LifeTime both multiply this value by 60 * 60.
        /// </summary>
        [SerializeField]
        private ObscuredDouble lifetime;
        [SerializeField]
        private ObscuredFloat damageGain;
        [SerializeField]
        private ObscuredFloat rocketDamageGain;
        [SerializeField]
        private ObscuredFloat speedGain;
        [SerializeField]
        private ObscuredFloat armorGain;
        [SerializeField]
        private ObscuredFloat rofGain;
        [SerializeField]
        private ObscuredFloat ircmRofGain;
        /// <summary>
        /// Indexed by vehicle group minus one in CurrentPrice. It is rebuilt by LoadFromDictionary.
        /// </summary>
        [SerializeField]
        private List<ProfileInfo.Price> pricesToGroups;

        public override DataKey DataKey
        {
            get
            {
                return DataKey.BuyDecal;
            }
        }

        public override string Duration
        {
            // Values above 24000 give the "UI_Infinity" key. Otherwise the value is scaled and
            // rounded, so a lifetime of 2 is formatted as GetTimeString(7200).
            get { return lifetime > (double)24000 ? "UI_Infinity" : TELMERIOTools.GetTimeString(Mathf.RoundToInt((float)lifetime * 60 * 60)); }
        }

        public override string KeyParameter
        {
            get { return "decalId"; }
        }

        public Vector2 Tiling
        {
            get { return tiling; }
        }

        public ObscuredInt AvailabilityLevel
        {
            get { return availabilityLevel; }
        }

        public override int LifeTime
        {
            // The cast truncates, so a lifetime of 1.5 gives 5400.
            get { return (int)((double)lifetime * 60 * 60); }
        }

        public ObscuredFloat DamageGain
        {
            get { return damageGain; }
        }

        public ObscuredFloat RocketDamageGain
        {
            get { return rocketDamageGain; }
        }

        public ObscuredFloat SpeedGain
        {
            get { return speedGain; }
        }

        public ObscuredFloat ArmorGain
        {
            get { return armorGain; }
        }

        public ObscuredFloat RofGain
        {
            get { return rofGain; }
        }

        public ObscuredFloat IrcmRofGain
        {
            get { return ircmRofGain; }
        }
        public List<ProfileInfo.Price> PricesToGroups
        {
            get { return pricesToGroups; }
        }

        public override CurrencyValue CurrentPrice
        {
            get
            {
                // An empty list yields a default price. Otherwise the group maps to an index:
                // group 3 reads index 2. Group 0 (index -1), or a group beyond the list, falls
                // back to the first entry.
                if (pricesToGroups.Count == 0)
                    return new CurrencyValue();
                int num = (int)ExtensionMethods.Instance<IMainData>(StaticType.MainData).SelectedHangarUnit.VehicleGroup - 1;
                return num >= 0 && pricesToGroups.Count > num ? pricesToGroups[num].ToCurrencyValue() : pricesToGroups[0].ToCurrencyValue();
            }
        }

        public override ConsumableSlotType SlotType
        {
            // Only the getter is overridden. The inherited setter still writes the base field, but
            // reads always return Decals.
            get { return ConsumableSlotType.Decals; }
        }

        public override void Load(int unitID)
        {
            ExtensionMethods.Instance<IDataContainer>(StaticType.DataContainer).ApplyDecal(unitID, this);
        }

        /// <summary>
        /// Each key is read with a default of false, 0 or 0.0. Each gain is stored in its field and
        /// also added to Settings with the same value as min, current and max. The gains map to
        /// Damage, Armor, MovingSpeed and RPM, rocketDamageGain maps to DebuffTimeСutter and
        /// ircmRofGain to DamageAbsorption. The price list is rebuilt from "pricesToGroups", and
        /// each element must be a dictionary or the cast throws.
        /// </summary>
        public override void LoadFromDictionary(Dictionary<string, object> dict)
        {
            JsonPrefs jsonPrefs = new JsonPrefs(dict);
            isHidden = jsonPrefs.ValueBool("hidden", false);
            isVip = jsonPrefs.ValueBool("vip", false);
            availabilityLevel = jsonPrefs.ValueInt("availabilityLevel", 0);
            position = jsonPrefs.ValueInt("position", 0);
            lifetime = jsonPrefs.ValueDouble("lifetime", 0.0);
            damageGain = jsonPrefs.ValueFloat("damageGain", 0.0f);
            Settings.Add(Setting.Damage, new Clamper(damageGain, damageGain, damageGain));
            armorGain = jsonPrefs.ValueFloat("armorGain", 0.0f);
            Settings.Add(Setting.Armor, new Clamper(armorGain, armorGain, armorGain));
            speedGain = jsonPrefs.ValueFloat("speedGain", 0.0f);
            Settings.Add(Setting.MovingSpeed, new Clamper(speedGain, speedGain, speedGain));
            rofGain = jsonPrefs.ValueFloat("rofGain", 0.0f);
            Settings.Add(Setting.RPM, new Clamper(rofGain, rofGain, rofGain));
            rocketDamageGain = jsonPrefs.ValueFloat("rocketDamageGain", 0.0f);
            Settings.Add(Setting.DebuffTimeСutter, new Clamper(rocketDamageGain, rocketDamageGain, rocketDamageGain));
            ircmRofGain = jsonPrefs.ValueFloat("ircmRofGain", 0.0f);
            Settings.Add(Setting.DamageAbsorption, new Clamper(ircmRofGain, ircmRofGain, ircmRofGain));
            List<Dictionary<string, object>> list = jsonPrefs.ValueObjectList("pricesToGroups").Select(price => (Dictionary<string, object>)price).ToList();
            pricesToGroups = new List<ProfileInfo.Price>(list.Count);
            foreach (Dictionary<string, object> dictionary in list)
                pricesToGroups.Add(ProfileInfo.Price.FromDictionary(dictionary));
        }

        /// <summary>
        /// Works like the base version, except the comparison item is whatever sits in slot 1. The
        /// last argument is the Max of the delta on the unit's base value.
        /// </summary>
        public override List<IUIParameter> UIParameters
        {
            get
            {
                List<IUIParameter> iuiParameterList = new List<IUIParameter>();
                IUnitHangar unitHangar = StaticContainer.MainData.GetUnitHangar(ExtensionMethods.Instance<IModelsDispatcher>(StaticType.ModelsDispatcher).SelectedUnit);
                IConsumable consumable = unitHangar.InstalledConsumables.GetBySlot(1);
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
                            Clamper clamper1 = new Clamper(0.0f, unitHangar.Settings[name].Max, unitHangar.GetMaxParameter(name));
                            if (Settings.Contains(name) && !Settings[name].IsZero)
                            {
                                Clamper clamper2 = unitHangar.Settings[name];
                                Clamper clamper3 = unitHangar.UnconsumabledSettings[name];
                                float unDelta;
                                if (consumable != null)
                                {
                                    if (consumable.ID != ID)
                                    {
                                        // The installed decal's bonus is removed from the base
                                        // first. This decal's delta on that value is then added to
                                        // the installed decal's removal change.
                                        Clamper cur = new Clamper(consumable.GetUnDelta(name, clamper3 + consumable.GetDelta(name, clamper3), true));
                                        unDelta = GetDelta(name, cur).Max + consumable.GetUnDelta(name, clamper3 + consumable.GetDelta(name, clamper3), false);
                                    }
                                    else
                                        unDelta = GetUnDelta(name, clamper3 + GetDelta(name, clamper3), false);
                                }
                                else
                                    unDelta = GetDelta(name, clamper3).Max;
                                Clamper clamper4 = new Clamper(0.0f, clamper2.Max, unitHangar.GetMaxParameter(name));
                                float max = Settings[name].Max;
                                iuiParameterList.Add(new UIParameter(clamper4, unDelta, max, GetDelta(name, clamper3).Max, name));
                            }
                            else
                                iuiParameterList.Add(new UIParameter(clamper1, 0.0f, 0.0f, 0.0f, name));
                        }
                    }
                }
                return iuiParameterList;
            }
        }

        /// <summary>
        /// Unlike the base version, it adds rows only when this decal has a Damage setting. If
        /// another item is in slot 1, its bonus is stripped from the shell damage: at 110 with a
        /// 0.1 multiplier the stripped value is 100, and its removal change of -10 is added to this
        /// decal's delta. If the same decal is installed, num1 is its removal change and num2 is
        /// that value negated. With slot 1 empty, both equal the plain delta.
        /// </summary>
        public override List<IUIParameter> GetDamage(IUnitHangar veh)
        {
            List<UIParameter> uiParameterList = new List<UIParameter>();
            List<IConsumableHangar> list = StaticContainer.MainData.GetConsumablesByUnit(veh.ID, ConsumableSlotType.Ammunition).Cast<IConsumableHangar>().ToList();
            for (int index = 0; index < list.Count; ++index)
            {
                IConsumableHangar hangar = list[index];
                float num1 = 0.0f;
                float num2 = 0.0f;
                Clamper cur1 = veh.GetDamageByShell(hangar, true);
                Clamper clamper = new Clamper(0.0f, cur1.Max, StaticContainer.MainData.SelectedHangarUnit.GetMaxParameter(Setting.Damage));
                if (Settings.Contains(Setting.Damage))
                {
                    IConsumable consumable = veh.InstalledConsumables.GetBySlot(1);
                    if (consumable != null)
                    {
                        if (consumable.ID != ID)
                        {
                            Clamper cur2 = new Clamper(consumable.GetUnDelta(Setting.Damage, cur1, true));
                            num1 = GetDelta(Setting.Damage, cur2).Max + consumable.GetUnDelta(Setting.Damage, cur1, false);
                            num2 = GetDelta(Setting.Damage, cur2).Max;
                        }
                        else
                        {
                            num1 = GetUnDelta(Setting.Damage, cur1);
                            num2 = num1 * -1f;
                        }
                    }
                    else
                    {
                        num1 = GetDelta(Setting.Damage, cur1).Max;
                        num2 = num1;
                    }
                    uiParameterList.Add(new UIParameter(clamper, num1, settings[Setting.Damage].Max, num2, !hangar.IsGolden ? Setting.AmmoAmount : Setting.GoldenAmmoAmount));
                }
            }
            return uiParameterList.Cast<IUIParameter>().ToList();
        }
    }
}
