/*
 * Defines a purchasable camouflage as a Unity ScriptableObject asset: inspector fields hold its
 * mask texture, per-location color sets and per-vehicle-group prices. LoadFromDictionary
 * overwrites its flags, lifetime and stat gains from a key/value dictionary and registers each
 * gain as a Clamper in Settings. Apply adds those settings onto a hangar vehicle, while
 * UIParameters and GetDamage build display rows comparing the selected vehicle's stats with this
 * camouflage, taking into account whatever consumable is installed in slot 0. Color lookups are
 * built lazily into dictionaries and cached per instance. CamouflageColorSet groups the colors
 * used for one FXLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRELOR
{
    /// <summary>
    /// CreateAssetMenu lets designers create instances from Unity's Create menu under this path.
    /// </summary>
    [CreateAssetMenu (menuName = "RENRELOR/Camouflage")]
    public class CamouflageEntity : ConsumableEntity, ICamouflage, IBodyKit
    {
        [SerializeField]
        private bool isNational;

        /// <summary>
        /// Indexed by vehicle group minus one; CurrentPrice falls back to entry 0, and
        /// LoadFromDictionary replaces the whole list.
        /// </summary>
        [SerializeField]
        private List<ProfileInfo.Price> pricesToGroups;

        [SerializeField]
        private string maskPropertyKey = "_MaskTex";

        [SerializeField]
        private Texture textureMask;

        /// <summary>
        /// Entry 0 is the default set: Colors, PropertyKeysToColors and the GetColorSet fallback
        /// all read it, so those members need at least one element here.
        /// </summary>
        [Space]
        [SerializeField]
        private CamouflageColorSet[] colorSets = new CamouflageColorSet[0];

        [SerializeField]
        private Vector2 tiling = new Vector2(1f, 1f);
        
        //FOR DEBUG
        [Space]
        [Header("!!!DEBUG!!!")]
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt availabilityLevel = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt();
        /// <summary>
        /// The CodeStage anti-cheat obscured types keep these numbers masked in memory;
        /// LoadFromDictionary overwrites them, so inspector values only hold until data is loaded.
        /// </summary>
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt position = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt();
        /// <summary>
        /// Multiplied by 3600 for LifeTime and Duration; values above 24000 are displayed as
        /// infinite instead.
        /// </summary>
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble lifetime = new CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble();
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat damageGain = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat();
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rocketDamageGain = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat();
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat speedGain = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat();
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat armorGain = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat();
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rofGain = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat();
        [SerializeField]
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat ircmRofGain = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat();

        /// <summary>
        /// Only stored and returned through CurrentType; callers choose the location.
        /// </summary>
        private FXLocation currentType;
        /// <summary>
        /// Cache for PropertyKeysToColors, filled on first read from color set 0 and never rebuilt.
        /// </summary>
        private Dictionary<string, Color> propertyKeysToColors;
        
        public override DataKey DataKey
        {
            get { return DataKey.BuyCamouflage; }
        }

        public override string Duration
        {
            // For example, a lifetime of 1.5 becomes RoundToInt(1.5 × 3600) = 5400 before
            // formatting, while 30000 returns the "UI_Infinity" key.
            get { return lifetime > 24000 ? "UI_Infinity" : PSYTools.GetTimeString(Mathf.RoundToInt((float)lifetime * 60f * 60f), 2, true, true, true, true); }
        }

        public override string KeyParameter
        {
            get { return "camouflageId"; }
        }

        public List<PropertyKeyColorPair> Colors
        {
            // Throws if colorSets is empty, since index 0 is read unconditionally.
            get { return ColorSets[0].Colors; }
        }

        private CamouflageColorSet[] ColorSets
        {
            get { return colorSets; }
        }

        public override bool HasCamoTypes
        {
            // More than one color set means the camouflage offers alternative types, matching the
            // extra previews used by GetSpritePreview.
            get { return colorSets.Length > 1; }
        }

        public Dictionary<string, Color> PropertyKeysToColors
        {
            get
            {
                // Built once; later edits to the color list are not reflected in the cached
                // dictionary.
                if (propertyKeysToColors == null)
                {
                    propertyKeysToColors = new Dictionary<string, Color>();
                    for (int i = 0; i < Colors.Count; i++)
                    {
                        PropertyKeyColorPair pair = Colors[i];
                        // The property already returns the assigned field here, so this does not
                        // re-enter the build; Dictionary.Add throws on a duplicate property key.
                        PropertyKeysToColors.Add(pair.propertyKey, pair.color);
                    }
                }
                return propertyKeysToColors;
            }
        }

		public override CurrencyValue CurrentPrice
		{
            get
            {
                // With no prices configured, a default CurrencyValue is returned instead of
                // indexing.
                if (pricesToGroups.Count == 0)
                {
				    return new CurrencyValue();
                }
                // Groups count from 1, so VehicleGroup 3 reads index 2; with only two prices, or a
                // group of 0 giving -1, the bounds check fails and price 0 is used.
                int vehicleGroup = (int)StaticType.MainData.Instance<IMainData>().SelectedHangarUnit.VehicleGroup - 1;
                if (vehicleGroup >= 0 && pricesToGroups.Count > vehicleGroup)
                {
                    return pricesToGroups[vehicleGroup].ToCurrencyValue();
                }
                else
                {
                    return pricesToGroups[0].ToCurrencyValue();
                }
            }
		}

        public Vector2 Tiling
        {
            get { return tiling; }
        }

        public string MaskPropertyKey
        {
            get { return maskPropertyKey; }
        }

        public Texture TextureMask
        {
            get
            {
                // Loaded by asset name from Resources on first access and kept; if nothing is
                // found the field stays null and the load repeats on each read.
                if (textureMask == null)
                {
                    textureMask = Resources.Load<Texture>("Armada2/Camouflages/" + name);
                }
                return textureMask;
            }
        }

        public FXLocation CurrentType
        {
            get { return currentType; }
            set { currentType = value; }
        }

        public bool IsNational
        {
            get { return isNational; }
        }

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt AvailabilityLevel
        {
            get { return availabilityLevel; }
        }

        public override int LifeTime
        {
            // Same 3600 scaling as Duration, rounded to an int: 0.25 gives 900.
            get { return Mathf.RoundToInt((float)lifetime * 60f * 60f); }
        }

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat DamageGain
        {
            get { return damageGain; }
        }

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat RocketDamageGain
        {
            get { return rocketDamageGain; }
        }
        
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat SpeedGain
        {
            get { return speedGain; }
        }
        
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat ArmorGain
        {
            get { return armorGain; }
        }
        
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat RofGain
        {
            get { return rofGain; }
        }
        
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat IrcmRofGain
        {
            get { return ircmRofGain; }
        }

        public List<ProfileInfo.Price> PricesToGroups
        {
            get { return pricesToGroups; }
        }
        
        public override ConsumableSlotType SlotType
        {
            get { return ConsumableSlotType.Camouflages; }
        }

        public ConsumableType Type
        {
            // Returns the inherited type field.
            get { return type; }
        }

        /// <summary>
        /// Merges each non-null setting delta of this camouflage into the vehicle's current
        /// settings.
        /// </summary>
        public override void Apply(IUnitHangar veh)
        {
            for (int i = 0; i < settings.Count; i++)
            {
                Clamper delta = settings[i];
                if (delta == null)
                {
                    continue;
                }
                Setting name = settings.GetName(i);
                // A missing or zero setting takes the delta as-is, because scaling a zero value by
                // the base would add nothing meaningful.
                if (!veh.Settings.Contains(name) || veh.Settings[name].IsZero)
                {
                    veh.Settings.Add(name, delta);
                }
                else
                {
                    // Otherwise the delta is applied relative to the vehicle's base value and
                    // added to the current one, so it does not compound with earlier additions.
                    veh.Settings[name].Set(veh.Settings[name] + (veh.BaseSettings[name] * settings[i]));
                }
            }
        }
        
        public Dictionary<string, Color> GetColorSet(FXLocation location)
        {
            // First set whose location matches wins; with no match the default set 0 is returned.
            for (int i = 0; i < ColorSets.Length; i++)
            {
                if (ColorSets[i].Location == location)
                {
                    return ColorSets[i].ColorsDict;
                }
            }
            return PropertyKeysToColors;
        }

        public override void Load(int unitID)
        {
            StaticType.DataContainer.Instance<IDataContainer>().ApplyCamouflage(unitID, this);
        }

        /// <summary>
        /// Preview index camoType + 1 is used because index 0 is not used for alternative types
        /// here; camoType 1 needs at least three previews.
        /// </summary>
        public override Sprite GetSpritePreview(int camoType)
        {
            // Types beyond the configured color sets fall back to the main preview.
            if (colorSets.Length <= camoType)
            {
                return SpritePreview;
            }

            if (previews == null)
            {
                return null;
            }
            
            if (previews.Length <= camoType + 1)
            {
                // A missing alternative preview is logged against this asset and the main preview
                // is shown.
                Debug.LogErrorFormat(this, "Camo '{0}' has not got preview '{1}'", name, camoType + 1);
                return SpritePreview;
            }
            return previews[camoType + 1];
        }

        public override void LoadFromDictionary(Dictionary<string, object> dict)
        {
            // Each gain is stored both in its obscured field and as a Setting entry, so Apply and
            // the UI rows see the loaded values.
            JsonPrefs jsonPrefs = new JsonPrefs(dict);
            isHidden = jsonPrefs.ValueBool("hidden");
            isVip = jsonPrefs.ValueBool("vip");
            availabilityLevel = jsonPrefs.ValueInt("availabilityLevel");
            position = jsonPrefs.ValueInt("position");
            lifetime = jsonPrefs.ValueDouble("lifetime");

            damageGain = jsonPrefs.ValueFloat("damageGain");
            // The same gain is passed as all three Clamper arguments, giving a fixed value with no
            // range.
            Settings.Add(Setting.Damage, new Clamper(damageGain, damageGain, damageGain));

            armorGain = jsonPrefs.ValueFloat("armorGain");
            Settings.Add(Setting.Armor, new Clamper(armorGain, armorGain, armorGain));

            speedGain = jsonPrefs.ValueFloat("speedGain");
            Settings.Add(Setting.MovingSpeed, new Clamper(speedGain, speedGain, speedGain));

            rofGain = jsonPrefs.ValueFloat("rofGain");
            Settings.Add(Setting.RPM, new Clamper(rofGain, rofGain, rofGain));

            rocketDamageGain = jsonPrefs.ValueFloat("rocketDamageGain");
            // Rocket damage gain feeds DebuffTimeСutter and IRCM ROF gain feeds DamageAbsorption;
            // other code reading these settings relies on this mapping.
            Settings.Add(Setting.DebuffTimeСutter, new Clamper(rocketDamageGain, rocketDamageGain, rocketDamageGain));

            ircmRofGain = jsonPrefs.ValueFloat("ircmRofGain");
            Settings.Add(Setting.DamageAbsorption, new Clamper(ircmRofGain, ircmRofGain, ircmRofGain));

            // Each list element is cast to a dictionary; an element of another type throws
            // InvalidCastException.
            List<Dictionary<string, object>> priceList = jsonPrefs.ValueObjectList("pricesToGroups").Select(price => (Dictionary<string, object>)price).ToList();
            pricesToGroups = new List<ProfileInfo.Price>(priceList.Count);
            foreach (var priceDictionary in priceList)
            {
                pricesToGroups.Add(ProfileInfo.Price.FromDictionary(priceDictionary));
            }
        }

        public override List<IUIParameter> UIParameters
        {
            get
            {
                // One row per displayed setting of the selected unit, except Damage, which
                // GetDamage expands into one row per ammunition type.
                List<IUIParameter> uIParameters = new List<IUIParameter>();
                IUnitHangar selectedUnit = StaticContainer.MainData.GetUnitHangar(StaticType.ModelsDispatcher.Instance<IModelsDispatcher>().SelectedUnit);
                for (int i = 0; i < selectedUnit.Settings.Count; i++)
                {
                    Setting setting = selectedUnit.Settings.GetName(i);
                    // Settings not in DisplayingParameters are skipped entirely.
                    if (!StaticContainer.MainData.DisplayingParameters.Contains(setting))
                    {
                        continue;
                    }

                    IConsumable installedAmmunition = selectedUnit.InstalledConsumables.GetBySlot(0);
                    
                    if (setting == Setting.Damage)
                    {
                        uIParameters.AddRange(GetDamage(selectedUnit));
                    }
                    else
                    {
                        Clamper value = selectedUnit.Settings[setting];
                        Clamper unconsValue = selectedUnit.UnconsumabledSettings[setting];

                        // Only settings this camouflage actually changes get a computed full value
                        // and delta; others get a plain row.
                        if (Settings.Contains(setting) && !Settings[setting].IsZero)
                        {
                            float fullValue;
                            // When another consumable occupies slot 0, its effect is removed via
                            // GetUnDelta first, this camouflage's delta is computed on that value,
                            // and the consumable's own contribution is added back.
                            if (installedAmmunition != null && installedAmmunition.ID != ID)
                            {
                                Clamper ammunitionDelta = new Clamper(installedAmmunition.GetUnDelta(setting, unconsValue + installedAmmunition.GetDelta(setting, unconsValue)));
                                fullValue = GetDelta(setting, ammunitionDelta).Max + installedAmmunition.GetUnDelta(setting, unconsValue + installedAmmunition.GetDelta(setting, unconsValue), false);
                            }
                            else
                            {
                                // Here slot 0 is empty or holds this camouflage, so the delta is
                                // computed directly on the unconsumed value.
                                fullValue = GetUnDelta(setting, unconsValue + GetDelta(setting, unconsValue), false);
                            }

                            // The bar runs from 0 to the unit's maximum for this setting, with the
                            // current value in the middle.
                            var baseValue = new Clamper(0f, value.Max, selectedUnit.GetMaxParameter(setting));
                            var delta = Settings[setting].Max;

                            uIParameters.Add(new UIParameter(baseValue, fullValue, delta, (float)GetDelta(setting, unconsValue), setting));
                        }
                        else
                        {
                            // Zero full value and deltas render the current value alone.
                            uIParameters.Add(new UIParameter(new Clamper(0f, selectedUnit.Settings[setting].Max, selectedUnit.GetMaxParameter(setting))
                                                             , 0f, 0f, 0f, setting));
                        }
                    }
                }
                return uIParameters;
            }
        }

        /// <summary>
        /// Builds one damage row per ammunition consumable of the vehicle, comparing damage by that
        /// shell with and without this camouflage.
        /// </summary>
        public override List<IUIParameter> GetDamage(IUnitHangar veh)
        {
            List<UIParameter> uIParameters = new List<UIParameter>();

            List<IConsumableHangar> ammo = StaticContainer.MainData.GetConsumablesByUnit(veh.ID, ConsumableSlotType.Ammunition).Cast<IConsumableHangar>().ToList();
            for (int i = 0; i < ammo.Count; i++)
            {
                IConsumableHangar ammunition = ammo[i];

                float fullValue;
                float delta = 0;

                Clamper uconsDamage = veh.GetDamageByShell(ammunition);
                // The bar maximum comes from the selected hangar unit, not from veh.
                var damageParam = new Clamper(0f, uconsDamage.Max, StaticContainer.MainData.SelectedHangarUnit.GetMaxParameter(Setting.Damage));
                // Without a Damage setting every iteration continues, so the result is empty.
                if (!Settings.Contains(Setting.Damage))
                {
                    continue;
                }
                IConsumable installedAmmunition = null;
                installedAmmunition = veh.InstalledConsumables.GetBySlot(0);
                if (installedAmmunition != null)
                {
                    // A different consumable in slot 0: its effect is stripped from shell damage
                    // before this camouflage's delta is applied, and that delta is shown.
                    if (installedAmmunition.ID != ID)
                    {
                        Clamper ammunitionDelta = new Clamper(installedAmmunition.GetUnDelta(Setting.Damage, uconsDamage));
                        fullValue = GetDelta(Setting.Damage, ammunitionDelta).Max + installedAmmunition.GetUnDelta(Setting.Damage, uconsDamage, false);
                        delta = GetDelta(Setting.Damage, ammunitionDelta).Max;
                    }
                    else
                    {
                        fullValue = GetUnDelta(Setting.Damage, uconsDamage, false);
                        // This camouflage is already installed, so the row shows its removal: a
                        // full value of 12 yields a delta of -12.
                        delta = fullValue * -1;
                    }
                }
                else
                {
                    // Nothing installed: the delta equals the full value this camouflage adds.
                    fullValue = GetDelta(Setting.Damage, uconsDamage).Max;
                    delta = fullValue;
                }

                float maxValue = settings[Setting.Damage].Max;

                // Golden shells are labelled with GoldenAntisplashDamage so the UI can tell them
                // apart from regular damage.
                uIParameters.Add(new UIParameter(damageParam, fullValue, maxValue, delta, ammunition.IsGolden ? Setting.GoldenAntisplashDamage : Setting.Damage));
            }

            return uIParameters.Cast<IUIParameter>().ToList();
        }
	}

    /// <summary>
    /// One named group of shader colors for a single FXLocation, serialized inside the camouflage
    /// asset.
    /// </summary>
    [Serializable]
    public class CamouflageColorSet
    {
        [SerializeField]
        private string name = "new_set";

        [SerializeField]
        private FXLocation location;

        [SerializeField]
        private List<PropertyKeyColorPair> colors = new List<PropertyKeyColorPair>();
        
        private Dictionary<string, Color> colorsDict;
        
        public FXLocation Location
        {
            get { return location; }
        }

        public Dictionary<string, Color> ColorsDict
        {
            get
            {
                // Built once on first read; a repeated property key keeps the later color because
                // the indexer overwrites.
                if (colorsDict == null)
                {
                    colorsDict = new Dictionary<string, Color>();
                    for (int i = 0; i < colors.Count; i++)
                    {
                        colorsDict[colors[i].propertyKey] = colors[i].color;
                    }
                }
                return colorsDict;
            }
        }

        public List<PropertyKeyColorPair> Colors
        {
            get { return colors; }
        }
    }
}
