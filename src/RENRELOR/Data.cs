/*
 * Holds serializable data and helper types for a Unity game: module highlighting, game-server
 * entries, tutorial steps, engine and positional sounds, consumable prices, aim results,
 * leaderboards, settings appliers, battle results, award tables and per-player battle statistics.
 * Most classes keep their state in [SerializeField] private fields, so values are set in the Unity
 * inspector and exposed through read-only properties. Some types instead fill themselves from
 * parsed key/value dictionaries: ConsumablePriceInfo from one entry, and Ratings.Create, which
 * walks the nested rating data and calls Rating.GetList for each leaderboard. Player keeps a
 * statistics dictionary and a derived list that is rebuilt lazily from it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRELOR
{
    /// <summary>
    /// Shows or highlights the models of one module type, either by toggling their GameObjects or
    /// by swapping their renderers' materials for a hologram material and back.
    /// </summary>
    [System.Serializable]
    public class ModuleHighlighter
    {
        [SerializeField]
        private ModuleType type;

        [SerializeField]
        private GameObject[] models;

        /// <summary>
        /// Filled lazily by the Renderers getter, one slot per entry of models. A slot stays null
        /// when its model or its Renderer component is missing.
        /// </summary>
        private Renderer[] renderers;

        /// <summary>
        /// Original material of each renderer, captured when the renderers are first looked up.
        /// Enable puts these back when the highlight is switched off.
        /// </summary>
        private Material[] materials;

        [SerializeField]
        private ModuleSwitchType switchType = ModuleSwitchType.SwitchGameObject;

        public ModuleType Type
        {
            get
            {
                return this.type;
            }
        }

        public GameObject[] Models
        {
            get
            {
                return this.models;
            }
        }

        /// <summary>
        /// Builds both cached arrays on first access only. Because the originals are read here,
        /// before any material is swapped, the cache must be filled while the models still carry
        /// their own materials. Enable guarantees this, since its loop condition reads Renderers
        /// before the first assignment.
        /// </summary>
        private Renderer[] Renderers
        {
            get
            {
                // A null renderers array is the "not yet built" marker. Once built, later changes
                // to models are not picked up.
                if (this.renderers == null)
                {
                    this.renderers = new Renderer[this.Models.Length];
                    this.materials = new Material[this.Models.Length];
                    for (int index = 0; index < this.renderers.Length; ++index)
                    {
                        // A missing model is logged with the selected unit and its slot is left
                        // null, so the renderer and material at that index stay null.
                        if (this.Models[index] == null)
                        {
                            Debug.LogError((object)("[ModulesHighlighter] Models[" + (object)index + "] is NULL! Fix it! Unit: " + (object)StaticContainer.Get<IModelsDispatcher>(StaticType.ModelsDispatcher).SelectedUnit));
                        }
                        else
                        {
                            this.renderers[index] = this.Models[index].GetComponent<Renderer>();
                            // A model without a Renderer is logged with the model as context
                            // object, which lets the editor highlight it. Its material slot stays
                            // null.
                            if ((Object)this.renderers[index] == (Object)null)
                                Debug.LogError((object)("Material on " + this.Models[index].name + " is null! Fix it! Unit: " + (object)StaticContainer.Get<IModelsDispatcher>(StaticType.ModelsDispatcher).SelectedUnit), (Object)this.Models[index]);
                            else
                                this.materials[index] = this.renderers[index].material;
                        }
                    }
                }
                return this.renderers;
            }
        }

        /// <summary>
        /// With value true the module is shown or highlighted, and with false it is hidden or
        /// restored. hologramMaterial is used only in the shader mode.
        /// </summary>
        public void Enable(bool value, Material hologramMaterial)
        {
            switch (this.switchType)
            {
                // Activates or deactivates every model GameObject directly. No renderer or
                // material lookup happens in this mode.
                case ModuleSwitchType.SwitchGameObject:
                    for (int index = 0; index < this.Models.Length; ++index)
                        this.Models[index].SetActive(value);
                    break;
                // Slots whose renderer could not be found are logged with their index and module
                // type and skipped. The other renderers are still switched.
                case ModuleSwitchType.SwitchShader:
                    for (int index = 0; index < this.Renderers.Length; ++index)
                    {
                        if (this.Renderers[index] == null)
                        {
                            Debug.LogErrorFormat("Renderer {0} of {1} is null! Fix it!", new object[2]
                            {
                (object) index,
                (object) this.Type
                            });
                        }
                        else
                        {
                            // On true the hologram material replaces the original. On false the
                            // cached original is put back, so repeated on/off calls always return
                            // to the first-seen material.
                            this.Renderers[index].material = !value ? this.materials[index] : hologramMaterial;
                            // The hologram then takes the original's main texture and its
                            // "_BumpMap" normal-map texture, so the highlight keeps the model's
                            // surface detail instead of showing blank.
                            if (value)
                            {
                                this.Renderers[index].material.mainTexture = this.materials[index].mainTexture;
                                this.Renderers[index].material.SetTexture("_BumpMap", this.materials[index].GetTexture("_BumpMap"));
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// One selectable game server as shown in the UI. It combines inspector-set name, short name,
    /// URL and cloud region code with a runtime Region, connection protocol, color and ping.
    /// </summary>
    [System.Serializable]
    public class ServerChecker : IUIServer
    {
        [SerializeField]
        private bool debug;

        [SerializeField]
        private string name = "Debug";

        [SerializeField]
        private string shortName = "EU";

        [SerializeField]
        private string url = "server.example";

        [SerializeField]
        private CloudRegionCode regionCode = CloudRegionCode.none;

        /// <summary>
        /// 999 is used as the "no ping" value. Any ping of 999 or more counts as inactive.
        /// </summary>
        private int ping = 999;

        public string ShortName
        {
            get
            {
                return this.shortName;
            }
        }

        public Region Region { get; set; }

        public bool Current { get; set; }

        public ExitGames.Client.Photon.ConnectionProtocol Protocol { get; set; }

        public CloudRegionCode RegionCode
        {
            get
            {
                return this.regionCode;
            }
            set
            {
                this.regionCode = value;
            }
        }

        /// <summary>
        /// A server is active only when a Region is assigned and the stored ping is below 999. For
        /// example, with Region set and ping 45 it is active. With ping 999, or with no Region, it
        /// is not.
        /// </summary>
        public bool Active
        {
            get
            {
                if (!(this.Region != null))
                    return false;
                return this.ping < 999;
            }
        }

        public Color Color { get; set; }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string URL
        {
            get
            {
                return this.url;
            }
        }

        /// <summary>
        /// Reports 999 whenever the server is inactive, so a stale stored ping is never shown for a
        /// server without a Region. The setter stores the raw value, and that value itself decides
        /// activity.
        /// </summary>
        public int Ping
        {
            get
            {
                if (!this.Active)
                    return 999;
                return this.ping;
            }
            set
            {
                this.ping = value;
            }
        }

        public bool Debug
        {
            get
            {
                return this.debug;
            }
        }

        /// <summary>
        /// Copies the Region's current ping into the stored value. Region must already be assigned,
        /// because it is dereferenced without a check.
        /// </summary>
        public void UpdatePing()
        {
            this.ping = this.Region.Ping;
        }
    }

    /// <summary>
    /// Inspector-configured description of a single tutorial step. It covers the step type, the ids
    /// it refers to, the buttons and axes it allows, the texts and their timing, the windows it
    /// waits for, UI elements and task targets to toggle, an optional buff and a bot ratio id. Ids
    /// default to -1.
    /// </summary>
    [System.Serializable]
    public class TutorStep : ITutorialStep
    {
        [SerializeField]
        private TutorStepType stepType;

        [SerializeField]
        private string stepName = "new_step";

        [SerializeField]
        private int id = -1;

        [SerializeField]
        private int elementID = -1;

        [SerializeField]
        private int targetID = -1;

        [SerializeField]
        private ButtonKey[] allowButtons;

        [SerializeField]
        private Axis[] allowAxises;

        [Header("То, что базарит чувак")]
        [SerializeField]
        private string text = "No_Text";
        [SerializeField]
        private bool dark;

        [Header("Время, за которое базарит чувак")]
        [SerializeField]
        private float textDuration = 3f;

        [Header("То, что написано в задаче")]
        [SerializeField]
        private string taskText = "No_Text";

        [SerializeField]
        private bool complete;

        [Space]
        [SerializeField]
        private PSYWindow waitForWindow = PSYWindow.Background;

        [SerializeField]
        private PSYWindow waitForWindowMobile = PSYWindow.Background;

        [SerializeField]
        private float completeDelay = 0.5f;

        [SerializeField]
        private TutorialInfoPanel[] panels = new TutorialInfoPanel[0];

        [SerializeField]
        private bool showOnMinimap;

        [SerializeField]
        private bool cameraQuake;

        [SerializeField]
        private int[] enableTaskTargets;

        [SerializeField]
        private int[] disableTaskTargets;

        [SerializeField]
        private TutorUIElemetnActivater[] enableElements;

        [Header("Задержка перед стартом задания")]
        [SerializeField]
        private float startDelay = 1f;
        [Header("Накинуть бафф на нашу технику")]
        [SerializeField]
        private Buff buffOn;

        [SerializeField]
        private int botRatiosID = -1;

        public Buff BuffOn
        {
            get
            {
                return this.buffOn;
            }
        }

        public bool ShowOnMinimap
        {
            get
            {
                return this.showOnMinimap;
            }
        }

        public bool CameraQuake
        {
            get
            {
                return this.cameraQuake;
            }
        }

        public float TextDuration
        {
            get
            {
                return this.textDuration;
            }
        }

        public float StartDelay
        {
            get
            {
                return this.startDelay;
            }
        }

        public int BotRatiosID
        {
            get
            {
                return this.botRatiosID;
            }
        }

        public int[] EnableTaskTargets
        {
            get
            {
                return this.enableTaskTargets;
            }
        }

        public int[] DisableTaskTargets
        {
            get
            {
                return this.disableTaskTargets;
            }
        }

        public TutorUIElemetnActivater[] EnableElements
        {
            get
            {
                return this.enableElements;
            }
        }
        /// <summary>
        /// Picks the panel name for the current control scheme. The input service's IsMobile flag
        /// selects Mobile, otherwise MouseAndKeyboard is used. The result is an empty string when
        /// no panel is set for that scheme.
        /// </summary>
        public string Panel
        {
            get
            {
                if (ExtensionMethods.Instance<IInput>(StaticType.Input).IsMobile)
                    return this.GetPanelName(ControlsType.Mobile);
                return this.GetPanelName(ControlsType.MouseAndKeyboard);
            }
        }

        public bool Complete
        {
            get
            {
                return this.complete;
            }
        }

        public bool Dark
        {
            get
            {
                return this.dark;
            }
        }

        public int ID
        {
            get
            {
                return this.id;
            }
        }

        public ButtonKey[] AllowButtons
        {
            get
            {
                return this.allowButtons;
            }
        }

        public Axis[] AllowAxises
        {
            get
            {
                return this.allowAxises;
            }
        }

        public TutorStepType StepType
        {
            get
            {
                return this.stepType;
            }
        }

        public int ElementID
        {
            get
            {
                return this.elementID;
            }
        }

        public int TargetID
        {
            get
            {
                return this.targetID;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
        }

        public string TaskText
        {
            get
            {
                return this.taskText;
            }
        }

        /// <summary>
        /// Like Panel, chooses between the mobile and desktop window to wait for, using the input
        /// service's IsMobile flag. Both default to Background.
        /// </summary>
        public PSYWindow WaitForWindow
        {
            get
            {
                if (ExtensionMethods.Instance<IInput>(StaticType.Input).IsMobile)
                    return this.waitForWindowMobile;
                return this.waitForWindow;
            }
        }

        public float CompleteDelay
        {
            get
            {
                return this.completeDelay;
            }
        }

        /// <summary>
        /// Returns the name of the first panel whose control type matches, so with duplicate
        /// entries for one type the earlier one wins. An empty panels array, or no match, gives
        /// string.Empty.
        /// </summary>
        public string GetPanelName(ControlsType type)
        {
            for (int index = 0; index < this.panels.Length; ++index)
            {
                TutorialInfoPanel panel = this.panels[index];
                if (panel.Type == type)
                    return panel.Name;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Pairs a control scheme with the name of the tutorial panel to show for it.
    /// </summary>
    [System.Serializable]
    public class TutorialInfoPanel
    {
        [SerializeField]
        private ControlsType type;

        [SerializeField]
        private string panelName = string.Empty;

        public ControlsType Type
        {
            get
            {
                return this.type;
            }
        }

        public string Name
        {
            get
            {
                return this.panelName;
            }
        }
    }

    /// <summary>
    /// Describes one UI element of a window, named by window and element id, together with the
    /// enabled state to give it and whether the entry applies on mobile.
    /// </summary>
    [System.Serializable]
    public class TutorUIElemetnActivater
    {
        [SerializeField]
        private string name = "new_element";

        [SerializeField]
        private PSYWindow window = PSYWindow.Ammunition;

        [SerializeField]
        private int windowElementID = -1;

        [SerializeField]
        private bool enabled = true;

        [SerializeField]
        private bool forMobile = true;

        public PSYWindow Window
        {
            get
            {
                return this.window;
            }
        }

        public int WindowElementID
        {
            get
            {
                return this.windowElementID;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
        }

        public bool ForMobile
        {
            get
            {
                return this.forMobile;
            }
        }
    }

    /// <summary>
    /// Pairs a camera look-at point with its pivot transform. It can be set in the inspector or
    /// built through the constructor.
    /// </summary>
    [System.Serializable]
    public class CamLookPoint
    {
        [SerializeField]
        private Transform lookPoint;

        [SerializeField]
        private Transform pivot;

        public CamLookPoint(Transform lookPoint, Transform pivot)
        {
            this.lookPoint = lookPoint;
            this.pivot = pivot;
        }

        public Transform LookPoint
        {
            get
            {
                return this.lookPoint;
            }
        }

        public Transform Pivot
        {
            get
            {
                return this.pivot;
            }
        }
    }

    /// <summary>
    /// One engine sound layer, made of its clip, the AudioSource that plays it, an RPM clamp and a
    /// pitch step. Source is writable, so it can be assigned at runtime.
    /// </summary>
    [System.Serializable]
    public class EngineSoundItem
    {
        [SerializeField]
        private AudioClip clip;

        [SerializeField]
        private AudioSource source;

        /// <summary>
        /// Inspector default of three clamp values. How they are used depends on Clamper and its
        /// callers.
        /// </summary>
        [SerializeField]
        private Clamper rpm = new Clamper(0.0f, 0.1f, 0.2f);

        [SerializeField]
        private float pitch = 0.05f;

        public float Pitch
        {
            get
            {
                return this.pitch;
            }
        }

        public AudioClip Clip
        {
            get
            {
                return this.clip;
            }
        }

        public AudioSource Source
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = value;
            }
        }

        public Clamper RPM
        {
            get
            {
                return this.rpm;
            }
        }
    }

    /// <summary>
    /// Price entry for consumables, holding its name, the unit ids it applies to, a buy price and a
    /// sell price. It can be set in the inspector or read from a parsed dictionary.
    /// </summary>
    [System.Serializable]
    public class ConsumablePriceInfo
    {
        [SerializeField]
        private string name = "new_price";

        [SerializeField]
        private int[] units = new int[0];

        [SerializeField]
        private CurrencyValue price = new CurrencyValue();

        [SerializeField]
        private CurrencyValue sellPrice = new CurrencyValue();


        public ConsumablePriceInfo() { }
        /// <summary>
        /// Reads "name", "units", "price" and "sellPrice" from the dictionary. When "units" is
        /// absent, Units keeps the empty array from the field initializer. In each price, a missing
        /// "currency" gives Silver and a missing "value" gives 0. consID is not read.
        /// </summary>
        public ConsumablePriceInfo(Dictionary<string, object> dictionary, int consID = -1)
        {
            this.name = dictionary.ExtractOrDefault<string>("name");
            // Each unit id is expected to be boxed as a long. Unboxing must match the exact boxed
            // type, so the value is unboxed to long first and then narrowed to int. A boxed int
            // here would throw InvalidCastException.
            List<object> units = dictionary.ExtractOrDefault<List<object>>("units");
            if (units != null)
            {
                List<int> _units = new List<int>(units.Count);
                for (int i = 0; i < units.Count; i++)
                {
                    // The long-to-int narrowing is unchecked, so values outside the int range wrap
                    // instead of failing.
                    _units.Add((int)((long)units[i]));
                }
                this.Units = _units.ToArray();
            }

            // The price and sell-price objects already exist from the field initializers, so only
            // their Type and Amount are overwritten, never the instances themselves.
            Dictionary<string, object> _price = dictionary.ExtractOrDefault<Dictionary<string, object>>("price");
            this.price.Type = _price.ExtractOrDefault<CurrencyType>("currency", CurrencyType.Silver);
            this.price.Amount = _price.ExtractOrDefault<int>("value", 0);

            Dictionary<string, object> _sellPrice = dictionary.ExtractOrDefault<Dictionary<string, object>>("sellPrice");
            this.sellPrice.Type = _sellPrice.ExtractOrDefault<CurrencyType>("currency", CurrencyType.Silver);
            this.sellPrice.Amount = _sellPrice.ExtractOrDefault<int>("value", 0);
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public int[] Units
        {
            get
            {
                return this.units;
            }
            private set
            {
                this.units = value;
            }
        }

        public CurrencyValue Price
        {
            get
            {
                return this.price;
            }
        }

        public CurrencyValue SellPrice
        {
            get
            {
                return this.sellPrice;
            }
        }
    }

    /// <summary>
    /// Result of aiming, holding the world point, the raycast hit, an optional local point and the
    /// unit being aimed at. As a struct it is copied on assignment, so Point, LocalPoint and
    /// SetTarget change only the copy they are called on.
    /// </summary>
    public struct AimPointInfo
    {
        private Vector3 point;
        private RaycastHit hit;
        private IUnitBehaviour target;

        /// <summary>
        /// Stores the unit only if it reports IsAvailable; otherwise Target is null and IsEmpty is
        /// true. LocalPoint always starts at Vector3.zero.
        /// </summary>
        public AimPointInfo(Vector3 point, RaycastHit hit, IUnitBehaviour unit)
        {
            this.point = point;
            this.hit = hit;
            this.LocalPoint = Vector3.zero;
            this.target = !unit.IsAvailable ? (IUnitBehaviour)null : unit;
        }

        /// <summary>
        /// A null collider gives no target. Otherwise the collider is treated as the unit itself
        /// and kept only when that unit is available.
        /// </summary>
        public AimPointInfo(Vector3 point, RaycastHit hit, ICollider collider)
        {
            this.point = point;
            this.hit = hit;
            this.LocalPoint = Vector3.zero;
            IUnitBehaviour unitBehaviour = collider == null ? (IUnitBehaviour)null : (IUnitBehaviour)collider;
            this.target = unitBehaviour == null || !unitBehaviour.IsAvailable ? (IUnitBehaviour)null : unitBehaviour;
        }

        /// <summary>
        /// Builds the info without a raycast, using a default RaycastHit. The controller is stored
        /// without an availability check.
        /// </summary>
        public AimPointInfo(Vector3 point, VehicleController target)
        {
            this.point = point;
            this.target = (IUnitBehaviour)target;
            this.LocalPoint = Vector3.zero;
            this.hit = new RaycastHit();
        }

        public IUnitBehaviour Target
        {
            get
            {
                return this.target;
            }
        }

        /// <summary>
        /// Not set by any constructor beyond zero. Callers fill it in after construction.
        /// </summary>
        public Vector3 LocalPoint { get; set; }

        public Vector3 Point
        {
            get
            {
                return this.point;
            }
            set
            {
                this.point = value;
            }
        }

        /// <summary>
        /// Replaces the target without the availability check the constructors apply.
        /// </summary>
        public void SetTarget(VehicleController target)
        {
            this.target = (IUnitBehaviour)target;
        }

        /// <summary>
        /// True when there is no target, either because none was given or because the given one was
        /// not available.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.target == null;
            }
        }
    }

    /// <summary>
    /// Plays one randomly chosen sound from a list at a world position. It also exposes an effect
    /// target and an AudioSource set in the inspector.
    /// </summary>
    [System.Serializable]
    public class SoundPositioner
    {
        [SoundMixerSelector(new SoundMixer[] {
      SoundMixer.Effect,
      SoundMixer.Shots,
      SoundMixer.Explosion,
      SoundMixer.Hits })]
        [SerializeField]
        private int[] randomSounds;

        [SerializeField]
        private EffectTarget target;

        [SerializeField]
        private AudioSource source;

        public EffectTarget Target
        {
            get
            {
                return this.target;
            }
        }

        public AudioSource Source
        {
            get
            {
                return this.source;
            }
        }

        /// <summary>
        /// Picks one id from randomSounds through GetRandom and hands it, with the position boxed
        /// as object, to the sounds service.
        /// </summary>
        public void Play(Vector3 position)
        {
            ExtensionMethods.Instance<ISounds>(StaticType.Sounds).Play(this.randomSounds.GetRandom<int>(), (object)position);
        }
    }

    /// <summary>
    /// One leaderboard, covering a single period and a single area, with its name, entries and
    /// remaining duration. The constructor logs a warning with its parameters and the entry count.
    /// </summary>
    public class Ratings : IUIRatings
    {
        public Ratings(
          string name,
          RatingPeriod period,
          RatingArea area,
          List<IUIRating> list,
          int duration)
        {
            this.Name = name;
            this.List = list;
            this.Period = period;
            this.Area = area;
            this.Duration = duration;
            Debug.LogWarningFormat("Create ratings!\nPeriod: '{0}';\nArea: '{1}';\nDuration: '{2}';\nPlayers: '{3}';", (object)period, (object)area, (object)duration, (object)list.Count);
        }

        /// <summary>
        /// Turns the nested rating data into leaderboards grouped by period. Each period key maps
        /// to an object whose area keys each hold a "name" and a "leaderBoard" list. The
        /// RatingPeriod and RatingArea values are the indices into the two key arrays, so those
        /// enums must follow the same order.
        /// </summary>
        public static Dictionary<RatingPeriod, List<IUIRatings>> Create(
          Dictionary<string, object> data)
        {
            string str = string.Empty;
            Dictionary<RatingPeriod, List<IUIRatings>> dictionary = new Dictionary<RatingPeriod, List<IUIRatings>>();
            string[] strArray1 = new string[2]
            {
        "allTime",
        "week"
            };
            string[] strArray2 = new string[4]
            {
        "world",
        "country",
        "region",
        "friends"
            };
            // The loop starts at index 1, so of the two period keys it reads "week", and the
            // leaderboards are filed under (RatingPeriod)1.
            for (int index1 = 1; index1 < strArray1.Length; ++index1)
            {
                Dictionary<string, object> dictionary1 = (Dictionary<string, object>)null;
                if (!data.Extract<Dictionary<string, object>>(strArray1[index1], ref dictionary1))
                    Debug.LogError((object)("Ratings does not contains '" + strArray1[index1] + "'"));
                else
                {
                    for (int index2 = 0; index2 < strArray2.Length; ++index2)
                    {
                        Dictionary<string, object> dictionary2 = (Dictionary<string, object>)null;
                        if (!dictionary1.Extract<Dictionary<string, object>>(strArray2[index2], ref dictionary2))
                        {
                            Debug.LogWarning((object)("Ratings in '" + strArray1[index1] + "' does not contains '" + strArray2[index2] + "'"));
                        }
                        else
                        {
                            dictionary2.Extract<string>("name", ref str);
                            List<object> collection = (List<object>)null;
                            dictionary2.Extract<List<object>>("leaderBoard", ref collection);
                            Dictionary<int, CurrencyValue> awards = (Dictionary<int, CurrencyValue>)null;
                            // Awards come from the tournament award prefs under the same area key.
                            // Each entry maps its "place" to the price parsed from its "price"
                            // object. A later entry with the same place overwrites the earlier
                            // one. Without that key, awards stays null and no entry receives an
                            // award.
                            if (GameData.tournamentAwardsJSONPrefs.Contains(strArray2[index2]))
                            {
                                awards = new Dictionary<int, CurrencyValue>();
                                foreach (object @object in GameData.tournamentAwardsJSONPrefs.ValueObjectList(strArray2[index2], new List<object>()))
                                {
                                    Dictionary<string, object> extracting = (Dictionary<string, object>)@object;
                                    awards[extracting.ExtractOrDefault<int>("place")] = extracting.ExtractOrDefault<Dictionary<string, object>>("price").GetPrice();
                                }
                            }
                            // Duration is the weekly tournament end time minus the corrected
                            // current timestamp, both read as long and narrowed to int. For
                            // example, an end time of 1000 and a current time of 400 give 600.
                            Ratings ratings = new Ratings(str, (RatingPeriod)index1, (RatingArea)index2, Rating.GetList(awards, collection, (RatingArea)index2), (int)((long)GameData.weeklyTournamentEndTime - (long)GameData.CorrectedCurrentTimeStamp));
                            // The first leaderboard of a period creates that period's list. Later
                            // ones are appended, so the areas keep the world, country, region,
                            // friends order and missing areas are simply absent.
                            if (!dictionary.ContainsKey((RatingPeriod)index1))
                                dictionary.Add((RatingPeriod)index1, new List<IUIRatings>()
                {
                  (IUIRatings) ratings
                });
                            else
                                dictionary[(RatingPeriod)index1].Add((IUIRatings)ratings);
                        }
                    }
                }
            }
            return dictionary;
        }

        public RatingPeriod Period { get; set; }

        public RatingArea Area { get; set; }

        public string Name { get; set; }

        public List<IUIRating> List { get; set; }

        /// <summary>
        /// Returns the first entry flagged Me, or null when the local player is not on this board.
        /// </summary>
        public IUIRating Me
        {
            get
            {
                IUIRating[] array = this.List.Where<IUIRating>((System.Func<IUIRating, bool>)(item => item.Me)).ToArray<IUIRating>();
                return array.Length <= 0 ? (IUIRating)null : array[0];
            }
        }

        public int Duration { get; set; }
    }

    /// <summary>
    /// One leaderboard row. The chevron is derived from the experience through the profile's level
    /// calculator when the row is constructed, so changing Expa later does not update Chevron.
    /// </summary>
    public class Rating : IUIRating, IUIItem
    {
        public Rating(int id, string name, Sprite sprite, int score, int expa, int place, bool isMe, string country, CurrencyValue award, RatingArea area)
        {
            this.ID = id;
            this.Name = name;
            this.Sprite = sprite;
            this.Score = score;
            this.Expa = expa;
            this.Place = place;
            this.Me = isMe;
            this.Award = award;
            this.Area = area;
            this.Country = country;
            this.Chevron = ExtensionMethods.Instance<IProfile>(StaticType.Profile).LevelCalculator.GetLevelFromExpa(expa);
        }

        /// <summary>
        /// Builds one Rating per dictionary in list, in list order. Each element must be a
        /// Dictionary&lt;string, object&gt;, because it is cast directly. The sprite is always null
        /// here.
        /// </summary>
        public static List<IUIRating> GetList(Dictionary<int, CurrencyValue> awards, List<object> list, RatingArea area)
        {
            List<IUIRating> source = new List<IUIRating>();
            for (int index = 0; index < list.Count; ++index)
            {
                Dictionary<string, object> dict = (Dictionary<string, object>)list[index];
                int id = dict.ExtractOrDefault<int>("id");
                // Moderators see the id appended to the nickname. For example, nickName "Ace" with
                // id 42 shows as "Ace #42", while other players see just "Ace".
                string name = !ExtensionMethods.Instance<IProfile>(StaticType.Profile).IsModerator ? dict.ExtractOrDefault<string>("nickName") : string.Format("{0} #{1}", (object)dict.ExtractOrDefault<string>("nickName"), (object)id);
                int score = dict.ExtractOrDefault<int>("score");
                int place = dict.ExtractOrDefault<int>("place");
                int expa = dict.ExtractOrDefault<int>("experience");
                // Country codes are lowercased. This calls ToLower on the extracted string, so a
                // missing "countryCode" has to come back non-null.
                string lower = dict.ExtractOrDefault<string>("countryCode").ToLower();
                CurrencyValue award = (CurrencyValue)null;
                // With a null awards dictionary the lookup is skipped and award stays null. With a
                // dictionary, a place that has no entry also leaves award null.
                awards?.TryGetValue(place, out award);
                // A row is the local player's when its id equals ProfileInfo.playerId, narrowed to
                // int.
                source.Add((IUIRating)new Rating(id, name, (Sprite)null, score, expa, place, id == (int)ProfileInfo.playerId, lower, award, area));
            }
            return source;
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public string Country { get; set; }

        public Sprite Sprite { get; set; }

        public Status Status { get; set; }

        public int Score { get; set; }

        public int Expa { get; set; }

        public int Place { get; set; }

        public bool Me { get; set; }

        public CurrencyValue Award { get; set; }

        public int Chevron { get; private set; }

        public RatingArea Area { get; set; }
    }

    /// <summary>
    /// Base for applying, reading, saving and loading one setting, with tab recording which
    /// settings tab it belongs to. Every member is a no-op, and Get returns null unless a subclass
    /// overrides it.
    /// </summary>
    public abstract class SettingsApplier
    {
        protected SettingsTab tab;

        public virtual void Apply(params object[] parameters)
        {
        }

        public virtual object Get()
        {
            return (object)null;
        }

        public virtual void Save()
        {
        }

        public virtual void Load()
        {
        }
    }

    /// <summary>
    /// Maps game settings parameters to their appliers, chosen by value type and settings tab.
    /// </summary>
    public class OptionsApplier
    {
        private Dictionary<GameSettingsParameter, SettingsApplier> appliers = new Dictionary<GameSettingsParameter, SettingsApplier>();

        /// <summary>
        /// Registers one applier for each of six parameters. Dictionary.Add throws on an existing
        /// key, so this can run only once per instance.
        /// </summary>
        private void Init()
        {
            this.appliers.Add(GameSettingsParameter.ClippingPlanes, (SettingsApplier)new IntApplier(SettingsTab.Graphics));
            this.appliers.Add(GameSettingsParameter.Effects, (SettingsApplier)new BoolApplier(SettingsTab.Graphics));
            this.appliers.Add(GameSettingsParameter.Shadows, (SettingsApplier)new BoolApplier(SettingsTab.Graphics));
            this.appliers.Add(GameSettingsParameter.Textures, (SettingsApplier)new IntApplier(SettingsTab.Graphics));
            this.appliers.Add(GameSettingsParameter.MasterVolume, (SettingsApplier)new FloatApplier(SettingsTab.Sound));
            this.appliers.Add(GameSettingsParameter.Login, (SettingsApplier)new StringApplier(SettingsTab.Main));
        }
    }

    /// <summary>
    /// Applier for string settings. Beyond recording its tab, it keeps the base no-op behaviour.
    /// </summary>
    public class StringApplier : SettingsApplier
    {
        public StringApplier(SettingsTab tab)
        {
            this.tab = tab;
        }
    }

    /// <summary>
    /// Applier for float settings. It only records its tab and otherwise inherits the base no-ops.
    /// </summary>
    public class FloatApplier : SettingsApplier
    {
        public FloatApplier(SettingsTab tab)
        {
            this.tab = tab;
        }
    }

    /// <summary>
    /// Applier for int settings. It only records its tab and otherwise inherits the base no-ops.
    /// </summary>
    public class IntApplier : SettingsApplier
    {
        public IntApplier(SettingsTab tab)
        {
            this.tab = tab;
        }
    }

    /// <summary>
    /// Applier for bool settings. It only records its tab and otherwise inherits the base no-ops.
    /// </summary>
    public class BoolApplier : SettingsApplier
    {
        public BoolApplier(SettingsTab tab)
        {
            this.tab = tab;
        }
    }

    /// <summary>
    /// Marker attributes with no data of their own. Deriving from PropertyAttribute lets them be
    /// placed on serialized fields for inspector drawing.
    /// </summary>
    public class ConsumableAttribute : PropertyAttribute
    {
    }

    public class UnitAttribute : PropertyAttribute
    {
    }

    public class MapSelectorAttribute : PropertyAttribute
    {
    }

    /// <summary>
    /// Plain result of a finished battle for the UI: outcome, place, experience gained and kills.
    /// </summary>
    public class EndBattle : IUIEndBattle
    {
        public EndBattle(BattleResult battleResult, int place, int exp, int kills)
        {
            this.BattleResult = battleResult;
            this.Place = place;
            this.Exp = exp;
            this.Kills = kills;
        }

        public BattleResult BattleResult { get; set; }

        public int Place { get; set; }

        public int Exp { get; set; }

        public int Kills { get; set; }
    }

    /// <summary>
    /// Weight of one statistic parameter in award calculation, with a display name shown in the
    /// inspector. The parameterless constructor keeps the inspector defaults, None and 0.3.
    /// </summary>
    [System.Serializable]
    public class AwardRatio
    {
        [SerializeField]
        private string name = string.Empty;

        [SerializeField]
        private StatisticParameter parameter = StatisticParameter.None;

        [SerializeField]
        private float value = 0.3f;

        public AwardRatio()
        {
        }

        /// <summary>
        /// The display name is the parameter name, ": " and the value. For example, None with 2
        /// gives "None: 2".
        /// </summary>
        public AwardRatio(StatisticParameter parameter, float value)
        {
            this.name = parameter.ToString() + ": " + (object)value;
            this.parameter = parameter;
            this.value = value;
        }

        public StatisticParameter Parameter
        {
            get
            {
                return this.parameter;
            }
        }

        public float Value
        {
            get
            {
                return this.value;
            }
        }
    }

    /// <summary>
    /// Currency amounts awarded for one statistic parameter, with an inspector display name.
    /// </summary>
    [System.Serializable]
    public class AwardParameter
    {
        [SerializeField]
        private CurrencyValue[] awardForStats;

        [SerializeField]
        private string name = string.Empty;

        [SerializeField]
        private StatisticParameter parameterType = StatisticParameter.None;

        public AwardParameter()
        {
        }

        /// <summary>
        /// Builds the display name from each award's ToString followed by ";", wrapped as
        /// "parameter: (...)". The array is stored as given, not copied.
        /// </summary>
        public AwardParameter(StatisticParameter parameterType, CurrencyValue[] award)
        {
            string str = string.Empty;
            for (int index = 0; index < award.Length; ++index)
                str = str + award[index].ToString() + ";";
            this.name = string.Format("{0}: ({1})", (object)parameterType, (object)str);
            this.awardForStats = award;
            this.parameterType = parameterType;
        }

        /// <summary>
        /// Returns the amount, as a float, of the first award in the given currency. It returns 0
        /// when no award uses that currency.
        /// </summary>
        public float this[CurrencyType type]
        {
            get
            {
                foreach (CurrencyValue currencyValue in this.awardForStats)
                {
                    if (currencyValue.Type == type)
                        return (float)currencyValue.Amount;
                }
                return 0.0f;
            }
        }

        public StatisticParameter ParameterType
        {
            get
            {
                return this.parameterType;
            }
            set
            {
                this.parameterType = value;
            }
        }

        public CurrencyValue[] Award
        {
            get
            {
                return this.awardForStats;
            }
            set
            {
                this.awardForStats = value;
            }
        }
    }

    /// <summary>
    /// A battle participant as shown in the player list. It holds identity, team and unit details,
    /// and a statistics dictionary keyed by the int value of StatisticParameter, with a list view
    /// derived from it on demand.
    /// </summary>
    public class Player : IUIPlayer, IUIItem
    {
        /// <summary>
        /// The statistics are seeded from simpleItems through AddStatisticItem, so each parameter
        /// is added once with its given value.
        /// </summary>
        public Player(
          int id,
          string name,
          IUnitBehaviour unitBehavior,
          int team,
          Dictionary<StatisticParameter, int> simpleItems,
          int playerLevel)
        {
            this.ID = id;
            this.Name = name;
            this.Team = team;
            // With no unit the player counts as the local one. Otherwise IsMine decides.
            this.IsMe = unitBehavior == null || unitBehavior.IsMine;
            // The unit name, class, level and premium flag come from the unit's battle data when
            // it exists. Without it the name is "NOT_SELECTED" and the other three keep their
            // defaults.
            this.UnitName = unitBehavior == null || unitBehavior.Data.UnitBattle == null ? "NOT_SELECTED" : unitBehavior.Data.UnitBattle.Name;
            this.unit = unitBehavior;
            this.PlayerLevel = playerLevel;
            this.IsBot = unitBehavior != null && unitBehavior.IsBot;
            if (unitBehavior != null && unitBehavior.Data.UnitBattle != null)
            {
                this.UnitClass = unitBehavior.Data.UnitBattle.UnitClass;
                this.UnitLevel = unitBehavior.Data.UnitBattle.Level;
                this.UnitIsPremium = ((IUnitHangar)unitBehavior.Data.UnitBattle).IsPremium;
            }
            foreach (KeyValuePair<StatisticParameter, int> simpleItem in simpleItems)
                this.AddStatisticItem(simpleItem.Key, simpleItem.Value);
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public bool IsBot { get; set; }

        /// <summary>
        /// Compared live against the player-list controller's MyKiller id on every read, so it
        /// follows changes without being stored.
        /// </summary>
        public bool IsKiller
        {
            get
            {
                return ExtensionMethods.Instance<IPlayerListController>(StaticType.PlayerListController).MyKiller == this.ID;
            }
        }

        public int Team { get; set; }

        public Sprite Sprite { get; set; }

        public Status Status
        {
            get
            {
                return Status.Unlocked;
            }
        }

        public string UnitName { get; set; }

        public UnitClass UnitClass { get; set; }

        public int UnitLevel { get; set; }

        /// <summary>
        /// True when no unit is assigned or the unit is no longer available. SetUnit changes the
        /// result.
        /// </summary>
        public bool IsDestroyed
        {
            get
            {
                return this.unit == null || !this.unit.IsAvailable;
            }
        }

        public bool IsMe { get; set; }

        public bool UnitIsPremium { get; set; }

        public int PlayerLevel { get; set; }

        /// <summary>
        /// Created empty on first read, so callers never see null unless they assign null through
        /// the setter. Even then, the next read replaces it with a fresh dictionary.
        /// </summary>
        public Dictionary<int, IUIStatItem> CommonItems
        {
            get
            {
                if (this.commonItems == null)
                    this.commonItems = new Dictionary<int, IUIStatItem>();
                return this.commonItems;
            }
            set
            {
                this.commonItems = value;
            }
        }

        /// <summary>
        /// Rebuilt from CommonItems when no list exists yet or when the entry counts differ. For
        /// example, with 3 cached entries, adding a fourth makes the counts 4 and 3, so the list is
        /// rebuilt. A changed value with the same count is picked up only because
        /// ChangeStatisticItem clears the cache.
        /// </summary>
        public List<IUIStatItem> StatisticItems
        {
            get
            {
                if (this.statisticItems == null || this.statisticItems.Count != this.CommonItems.Count)
                {
                    this.statisticItems = new List<IUIStatItem>();
                    foreach (KeyValuePair<int, IUIStatItem> commonItem in this.CommonItems)
                        this.statisticItems.Add((IUIStatItem)new StatisticItem((StatisticParameter)commonItem.Key, (float)commonItem.Value.ValueInt));
                }
                return this.statisticItems;
            }
        }

        public void SetUnit(IUnitBehaviour _unit)
        {
            this.unit = _unit;
        }

        /// <summary>
        /// Adds a parameter only if it is not yet present and reports whether it did. An existing
        /// value is never overwritten here.
        /// </summary>
        public bool AddStatisticItem(StatisticParameter parameter, int value = 0)
        {
            if (this.CommonItems.ContainsKey((int)parameter))
                return false;
            StatisticItem statisticItem = new StatisticItem()
            {
                Parameter = parameter,
                Value = value
            };
            this.CommonItems.Add((int)parameter, (IUIStatItem)statisticItem);
            return true;
        }

        /// <summary>
        /// Adds the parameter with value when it is new. Otherwise the stored value is increased by
        /// value, or replaced when replace is true. For example, a stored 5 with value 3 becomes 8,
        /// or 3 with replace.
        /// </summary>
        public void ChangeStatisticItem(StatisticParameter parameter, int value = 0, bool replace = false)
        {
            if (this.AddStatisticItem(parameter, value))
                return;
            // The stored item is cast to StatisticItem, so entries placed through the CommonItems
            // setter must be that concrete type for this to succeed.
            StatisticItem IUIStatItem = (StatisticItem)this.CommonItems[(int)parameter];
            if (!replace)
                IUIStatItem.Value += value;
            else
                IUIStatItem.Value = value;
            // Drops the cached list, because a value change keeps the count equal and would not
            // otherwise trigger a rebuild.
            this.statisticItems = null;
        }

        /// <summary>
        /// Returns defaultValue for a parameter that has never been added, and the stored integer
        /// value otherwise.
        /// </summary>
        public int GetStatisticItem(StatisticParameter parameter, int defaultValue = 0)
        {
            IUIStatItem IUIStatItem = (IUIStatItem)null;
            if (!this.CommonItems.TryGetValue((int)parameter, out IUIStatItem))
                return defaultValue;
            return IUIStatItem.ValueInt;
        }

        /// <summary>
        /// Empties the dictionary in place. The cached list is rebuilt on its next read whenever
        /// its count differs from the new count of zero.
        /// </summary>
        public void ClearStatistics()
        {
            this.CommonItems.Clear();
        }

        private Dictionary<int, IUIStatItem> commonItems;

        private IUnitBehaviour unit;

        private List<IUIStatItem> statisticItems;
    }

    /// <summary>
    /// Links a physic material to an id, a name and the hit type used for it. The fields are
    /// public, so they are set directly in the inspector or in code.
    /// </summary>
    [System.Serializable]
    public class MaterialBinder
    {
        public PhysicMaterial material;
        public int id;
        public string name = string.Empty;
        public HitType hit = HitType.BulletSmall;
    }
}
