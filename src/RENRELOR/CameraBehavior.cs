/*
 * Drives the main follow camera for a unit through three nested transforms. The rig root follows
 * and turns toward the move target, a yaw pivot (rotationTransform) and a pitch joint apply player
 * and automatic rotation, and the camera slides along its local Z for zoom distance. Input,
 * options, console and game events arrive through Reaction and through Dispatcher callbacks, and
 * the camera broadcasts its own messages, such as the aim point, aimer and state switch, to
 * subscribers that include the UI and the current target. Update runs Move, Rotation,
 * LocalRotation, ZCorrection and Follow in that order. FixedUpdate raycasts the aim point and
 * periodically updates an obstruction offset. Per-state FOV, culling mask, sensitivity and default
 * roll come from CameraStateSettings.
 */
using DG.Tweening;
using Photon;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using TelroNo.Damaging;
using TelroNo.Spawning;
using TelroNo.Tools;
using TelroNo.Tweening;
using TelroNo.UI;


namespace RENRELOR
{
    public class CameraBehavior : MonoBehaviour, IMainCamera, IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// Rig root. This field has the same name as the inherited transform property and hides it,
        /// so every use of transform in this class means the assigned object and not necessarily
        /// this component's own transform.
        /// </summary>
        [SerializeField] private Transform transform = null;
        [SerializeField] private new Camera camera = null;
        /// <summary>
        /// Pitch pivot. RotateX and spectator mode write its local angles, and Quake tweens it.
        /// </summary>
        [SerializeField] private Transform joint = null;
        /// <summary>
        /// Yaw pivot. Awake falls back to the rig root when none is assigned.
        /// </summary>
        [SerializeField] private Transform rotationTransform = null;

        /// <summary>
        /// Looked up by state through StateSettings. Each State may appear only once, because
        /// Dictionary.Add throws on a duplicate key, and every state the camera enters must be
        /// present or the lookup throws.
        /// </summary>
        [SerializeField] private CameraStateSettings[] stateSettings = null;
        [SerializeField] private CameraCaster caster = null;
        [SerializeField] private TransformTweener tweener = null;
        [SerializeField] private ZoomSettings zoomSettings = null;
        [SerializeField] private PostProcessingSettings postProcessingSettings = null;

        [SerializeField] private float speed = 10f;
        [SerializeField] private float cameraSmooth = 3f;
        /// <summary>
        /// Maps the joystick sensitivity percent option to controlSensitivityFactor through
        /// GetByPercent.
        /// </summary>
        [SerializeField] private Clamper sensFactorLimits = new Clamper();
        /// <summary>
        /// Pitch bounds: RotateX rejects any step that would reach Min or Max.
        /// </summary>
        [SerializeField] private Clamper verticalAngles = new Clamper(-30f, -30f, 60f);
        [SerializeField] private LayerMask mask = 0;
        [SerializeField] private bool lockRotationsByCursor = true;
        [SerializeField] private float moveAngle = 45f;
        [SerializeField] private float moveAngleLerp = 1f;
        [SerializeField] private float localEulerYSmooth = 10f;

        /// <summary>
        /// FixedUpdate runs the obstruction cast only on every fifth physics step.
        /// </summary>
        private const int FrameRate = 5;
        /// <summary>
        /// Length of the aim ray, and how far ahead the fallback aim point lies when nothing is
        /// hit.
        /// </summary>
        private const float MaxDist = 500f;
        /// <summary>
        /// Threshold ratio that a Hit message must exceed before Quake runs.
        /// </summary>
        private const float Mosnter = 0.1f;
        /// <summary>
        /// Clamp range for autoAxis while Follow steers toward a lookTarget.
        /// </summary>
        private const int VerticalRotationMin = -2;
        private const int VerticalRotationMax = 2;

        private Transform cameraTransform = null;

        /// <summary>
        /// Automatic rotation input written by Follow. RotateX and RotateY apply it only while the
        /// matching manual axis is near zero.
        /// </summary>
        private Vector2 autoAxis = Vector2.zero;
        /// <summary>
        /// Manual rotation input, written only through AxisX and AxisY.
        /// </summary>
        private Vector2 rotationAxis = Vector2.zero;
        /// <summary>
        /// Movement input. Only x is read, in RotateY under camera lock, to skew yaw toward the
        /// turn direction.
        /// </summary>
        private Vector2 moveAxis = Vector2.zero;

        /// <summary>
        /// Aimed unit, set only on mobile. While it is set, Follow steers the camera toward it.
        /// </summary>
        private IUnitBehaviour lookTarget = null;


        private Vector3 position = Vector3.zero;
        /// <summary>
        /// Smoothed angles actually written to the yaw pivot and to the joint. localEulerAnglesX
        /// and localEulerAnglesY hold the goals they chase.
        /// </summary>
        private Vector3 localEulerAnglesYaw = Vector3.zero;
        private Vector3 localEulerAnglesRoll = Vector3.zero;
        /// <summary>
        /// Last world point that Follow aimed at, kept for the gizmo drawing.
        /// </summary>
        private Vector3 point = Vector3.zero;

        /// <summary>
        /// Extra local Z offset from the caster, refreshed in FixedUpdate and added in MoveOnAxisZ.
        /// </summary>
        private float additionalPositionZ = 0f;
        /// <summary>
        /// Zoom constraint value saved when entering zoom and restored when leaving it.
        /// </summary>
        private float lastPositionZ = 0f;
        /// <summary>
        /// Smoothed 0 to 1 speed fraction that Move uses to pull the rig behind a moving target.
        /// </summary>
        private float distance = 0f;
        private float moveAngleCalculate = 0f;
        /// <summary>
        /// Goal pitch. The smoothed value follows it in RotateX.
        /// </summary>
        private float localEulerAnglesX = 0f;
        /// <summary>
        /// Goal yaw. It is world yaw when the camera is unlocked and relative to the rig when
        /// locked; see RotateY.
        /// </summary>
        private float localEulerAnglesY = 0f;
        private bool enableRotations = true;
        private float controlSensitivityFactor = 1f;
        private bool cameraLock = false;
        private bool cameraVerticalControl = false;
        private bool alternativeControls = false;
        private int frame = 0;

        private Coroutine zoomRoutine = null;
        private Coroutine focusRoutine = null;
        private Coroutine slomoRoutine = null;

        private IUnitBehaviour target = null;
        /// <summary>
        /// While set, it replaces the target as the thing the rig follows. FocusRoutine sets and
        /// clears it.
        /// </summary>
        private Transform targetTransform = null;

        private bool spectatorMode = false;

        public IUnitBehaviour CurrentTarget => target;
        public bool SpectatorMode => spectatorMode;
        CameraState currentState = CameraState.Default;
        private Dictionary<int, CameraStateSettings> stateDictionary = null;
        /// <summary>
        /// Built lazily on first access from the serialized array, keyed by the state's integer
        /// value.
        /// </summary>
        private Dictionary<int, CameraStateSettings> StateSettings
        {
            get
            {
                if (stateDictionary == null)
                {
                    stateDictionary = new Dictionary<int, CameraStateSettings>();
                    for (int i = 0; i < stateSettings.Length; i++)
                    {
                        stateDictionary.Add((int)stateSettings[i].State, stateSettings[i]);
                    }
                }
                return stateDictionary;
            }
        }

        /// <summary>
        /// Per-state sensitivity scaled by the option factor. For example, (100, 50) with a factor
        /// of 0.5 gives (50, 25).
        /// </summary>
        private Vector2 ControlSensitivity => StateSettings[(int)currentState].ControlSensitivity * controlSensitivityFactor;

        public LayerMask Mask => mask;

        /// <summary>
        /// The focus override wins, then the target's transform, else null. Update does nothing at
        /// all while this is null.
        /// </summary>
        protected Transform MoveTarget => targetTransform != null ? targetTransform : target == null ? null : target.Transform;

        protected float AxisX
        {
            get
            {
                return rotationAxis.x;
            }
            // Writes are dropped while rotations are disabled, so input during slomo, focus or a
            // held cursor has no effect. The getter still returns the last stored value.
            set
            {
                if (!enableRotations)
                {
                    return;
                }
                rotationAxis.x = value;
            }
        }

        protected float AxisY
        {
            get
            {
                return rotationAxis.y;
            }
            set
            {
                if (!enableRotations)
                {
                    return;
                }
                rotationAxis.y = value;
            }
        }





        public bool Zoom => currentState == CameraState.Zoom;

        public float TurretIndicationZoomSqrDist => zoomSettings.TurretIndicationSqrDistance;

        public Camera Camera => camera;

        /// <summary>
        /// Cached on first use, so the camera's transform is fetched only once.
        /// </summary>
        private Transform CameraTransform
        {
            get
            {
                if (cameraTransform == null)
                {
                    cameraTransform = camera.transform;
                }
                return cameraTransform;
            }
        }

        public string Description
        {
            get
            {
                return "[CameraBehavior] " + name;
            }

            set
            {
                name = value;
            }
        }

        #region ISender implementation

        private List<ISubscriber> subscribers = null;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// Duplicates are ignored, so a subscriber is never called twice per broadcast.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }


        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }


        /// <summary>
        /// Walks the live list by index, so a subscriber added during the loop is also called in
        /// the same broadcast.
        /// </summary>
        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }

        #endregion

        #region ISubscriber implementation




        /// <summary>
        /// Single entry point for messages from every sender this camera subscribes to in Start,
        /// and from its target after SetTarget.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SlomoStateChanged:
                    // On Full, AxisX is set to 0.5 before rotations are disabled. The setter still
                    // accepts it, so RotateY keeps turning yaw at that constant rate during slomo.
                    switch (parameters.Get<SlomoState>(0))
                    {
                        case SlomoState.None:
                            EnableRotations(true);
                            break;
                        case SlomoState.Full:
                            AxisX = 0.5f;
                            enableRotations = false;
                            break;
                    }
                    break;
                case Message.Cheat:
                    CheatProcess(parameters);
                    break;
                case Message.Hit:
                    // Shakes only for a large enough hit. For example, with a Max of 100, a value
                    // of 15 gives 0.15, which is above Mosnter, so Quake runs.
                    if (parameters.Get<int>(0) / parameters.Get<Clamper>(0).Max > Mosnter)
                    {
                        Quake();
                    }
                    break;
                case Message.SetAimed:
                    // On non-mobile platforms lookTarget stays as it was.
                    if (!StaticType.Input.Instance<IInput>().IsMobile)
                    {
                        return;
                    }
                    lookTarget = parameters.Get<IUnitBehaviour>(0);
                    break;
                case Message.Death:
                    // Returns to the default state. OnZoomBtn does nothing if the camera is
                    // already in it.
                    OnZoomBtn(CameraState.Default);
                    break;
                case Message.UnitBattleCreated:
                    // Only the local player's own unit becomes the camera target here.
                    IUnitBehaviour t = parameters.Get<IUnitBehaviour>(0);
                    if (!t.IsMine)
                    {
                        return;
                    }
                    SetTarget(t);
                    break;
                case Message.UnitBattleDestroyed:
                    // Drops every reference to the destroyed unit so Update and Follow do not use
                    // it.
                    IUnitBehaviour t2 = parameters.Get<IUnitBehaviour>(0);
                    if (t2 == target)
                    {
                        SetTarget(null);
                    }
                    if (t2 == lookTarget)
                    {
                        lookTarget = null;
                    }
                    break;
                case Message.CameraFocus:
                    // Ignored while an earlier focus is still running; see SetFocusTarget.
                    SetFocusTarget(parameters.Get<Transform>(0), parameters.Get<Transform>(1), parameters.Get<float>(0), parameters.Get<float>(1), parameters.Get<float>(2));
                    break;
                case Message.SettingsChanged:
                    SettingsChangedProcess(parameters);
                    break;
                case Message.Button:
                    ButtonProcess(parameters);
                    break;
                case Message.Axis:
                    AxisProcess(parameters);
                    break;
            }
        }

        #region ISubscriber implementation

        public bool IsEmpty => false;

        #endregion

        #endregion

        #region IStatic implementation

        public StaticType StaticType => RENRELOR.StaticType.MainCamera;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        private void SettingsChangedProcess(object[] parameters)
        {
            switch (parameters.Get<GameSettingsParameter>(0))
            {
                case GameSettingsParameter.ClippingPlanes:
                    // The integer option value becomes the far clip distance directly.
                    SetClippingPlanes(parameters.Get<int>(0));
                    break;
                case GameSettingsParameter.AlternativeCamera:
                    // Rotation stops steering the rig under alternative controls, so the rig is
                    // reset to identity here.
                    alternativeControls = RENRELOR.StaticType.Options.Instance<IOptions>().AlternativeControls;
                    if (alternativeControls)
                    {
                        transform.rotation = Quaternion.identity;
                    }
                    break;
                case GameSettingsParameter.JoystickSens:
                    controlSensitivityFactor = sensFactorLimits.GetByPercent(parameters.Get<float>(0));
                    break;
                case GameSettingsParameter.CameraLock:
                    cameraLock = RENRELOR.StaticType.Options.Instance<IOptions>().GetParameter(GameSettingsParameter.CameraLock) == 1;
                    break;
                case GameSettingsParameter.CameraVerticalControl:
                    cameraVerticalControl = RENRELOR.StaticType.Options.Instance<IOptions>().CameraVerticalControl;
                    // Clears leftover automatic rotation so it does not carry over into the new
                    // mode.
                    autoAxis = Vector2.zero;
                    break;
                case GameSettingsParameter.Textures:
                    int quality = 2;
                    postProcessingSettings.Enable(StaticType.Options.Instance<IOptions>().GraphicsQuality >= quality);
                    break;
            }
        }

        private void CheatProcess(object[] parameters)
        {
            switch (parameters.Get<CONSOLE.Cheat>(0))
            {
                case CONSOLE.Cheat.PostProcess:
                    // Cheat values arrive as floats and are truncated to integers.
                    int v4 = (int)parameters.Get<float>(0);
                    postProcessingSettings.Enable(v4 == 1);
                    break;
                case CONSOLE.Cheat.CameraMode:
                    int v3 = (int)parameters.Get<float>(0);
                    // The camera object stays active for every value except 0 and 3.
                    camera.gameObject.SetActive(v3 != 0 && v3 != 3);
                    break;
                case CONSOLE.Cheat.CameraSmooth:
                    // Changes how fast Rotation slerps the rig toward the target.
                    cameraSmooth = parameters.Get<float>(0);
                    break;
            }
        }

        private void ButtonProcess(object[] parameters)
        {
            switch (parameters.Get<ButtonKey>(0))
            {
                case ButtonKey.Next:
                    if (parameters.Get<ButtonMode>(0) != ButtonMode.Down)
                    {
                        return;
                    }
                    // NextUnit acts only in spectator mode, while the current unit is unavailable.
                    NextUnit(1);
                    break;
                // Under camera lock, yaw is relative to the rig, so 0 means straight ahead.
                // Otherwise the goal takes the rig's world yaw.
                case ButtonKey.CameraAlign:
                    if (cameraLock)
                    {
                        localEulerAnglesY = 0;
                    } else
                    {
                        localEulerAnglesY = transform.eulerAngles.y;
                    }
                    localEulerAnglesX = StateSettings[(int)currentState].DefaultRoll;
                    break;
                case ButtonKey.Spectator:
                    if (parameters.Get<ButtonMode>(0) != ButtonMode.Down)
                    {
                        return;
                    }
                    // spectatorMode is private and nothing in this class clears it, so once set,
                    // LocalRotation copies the spectated turret from then on.
                    spectatorMode = true;
                    NextUnit(1);
                    break;
                case ButtonKey.Zoom:
                    if (parameters.Get<ButtonMode>(0) != ButtonMode.Down)
                    {
                        return;
                    }
                    // While the player's unit is unavailable, the zoom button cycles the spectated
                    // unit backward instead of zooming.
                    if (!StaticContainer.BattleController.CurrentUnit.IsAvailable)
                    {
                        NextUnit(-1);
                        return;
                    }
                    OnZoomBtn();
                    break;
                case ButtonKey.Cursor:
                    // Desktop only. Holding the cursor button freezes rotation with the axes
                    // zeroed, and releasing it restores rotation.
                    if (StaticType.Input.Instance<IInput>().IsMobile)
                    {
                        return;
                    }
                    if (!lockRotationsByCursor)
                    {
                        return;
                    }
                    switch (parameters.Get<ButtonMode>(0))
                    {
                        case ButtonMode.Down:
                            EnableRotations(false);
                            break;
                        case ButtonMode.Up:
                            EnableRotations(true);
                            break;
                    }
                    break;
            }
        }

        private void AxisProcess(object[] parameters)
        {
            switch (parameters.Get<Axis>(0))
            {
                case Axis.Horizontal:
                    moveAxis.x = parameters.Get<float>(0);
                    break;
                case Axis.Vertical:
                    moveAxis.y = parameters.Get<float>(0);
                    break;
                case Axis.Mouse_X:
                    AxisX = parameters.Get<float>(0);
                    break;
                case Axis.Mouse_Y:
                    AxisY = parameters.Get<float>(0);
                    break;
                case Axis.Mouse_Scroll:
                    if (SpectatorMode)
                    {
                        return;
                    }
                    float direction = parameters.Get<float>(0);
                    // Scroll values within 0.05 of zero are treated as noise.
                    if (Mathf.Abs(direction) > 0.05f)
                    {
                        OnZoomScroll(direction);
                    }
                    break;
            }
        }

        private void Awake()
        {
            // Registers in the static container early, so other components can find the camera
            // during their own Start.
            SaveInstance();
            if (rotationTransform == null)
            {
                rotationTransform = transform;
            }
        }

        /// <summary>
        /// Reads the current options, subscribes to the senders whose messages Reaction handles,
        /// and adds the UI as a listener of this camera. OnDestroy undoes each step.
        /// </summary>
        private void Start()
        {
            alternativeControls = StaticType.Options.Instance<IOptions>().AlternativeControls;
            cameraLock = StaticType.Options.Instance<IOptions>().GetParameter(GameSettingsParameter.CameraLock) == 1;
            cameraVerticalControl = StaticType.Options.Instance<IOptions>().CameraVerticalControl;
            StaticType.GameManager.AddSubscriber(this);
            StaticType.Input.AddSubscriber(this);
            StaticType.TriggerSystem.AddSubscriber(this);
            StaticType.Console.AddSubscriber(this);
            StaticType.Options.AddSubscriber(this);
            AddSubscriber(StaticType.UI.Instance());


            Subscribes();

            // The UI listener is disabled while this camera exists and re-enabled in OnDestroy.
            StaticContainer.UI.EnableListener(false);
            SetClippingPlanes(StaticContainer.Options.RenderDistance);

            int quality = 2;
            postProcessingSettings.Enable(StaticType.Options.Instance<IOptions>().GraphicsQuality >= quality);
            // Post-processing profile is chosen by the current map's ID.
            postProcessingSettings.Set(StaticType.SceneManager.Instance<ISceneManager>().CurrentMap.ID);
            postProcessingSettings.SetDof(false);
            controlSensitivityFactor = sensFactorLimits.GetByPercent(StaticType.Options.Instance<IOptions>().JoystickSens);
        }

        /// <summary>
        /// Shake plays on the pitch joint, so it adds to the current pitch rather than replacing
        /// the rig's pose.
        /// </summary>
        public void Quake()
        {
            tweener.Play(this, joint);
        }

        /// <summary>
        /// Cycles the spectated unit in the given direction, skipping units that are not available,
        /// and wraps around at both ends of the array.
        /// </summary>
        private void NextUnit(int direction)
        {
            if (!spectatorMode)
            {
                return;
            }
            if (StaticContainer.BattleController.CurrentUnit == null)
            {
                return;
            }
            if (StaticContainer.BattleController.CurrentUnit.IsAvailable)
            {
                return;
            }
            IUnitBehaviour[] units = StaticContainer.BattleController.GetUnitsByTeam(-1);
            if (units.Length == 0)
            {
                return;
            }
            // Starts one step past the current target. For example, with units [A, B, C], target B
            // and direction 1, num is 2, so C is checked, then A after wrapping, then B. If the
            // target is not in the list, the search starts at index 0.
            int num = 0;
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i] == target)
                {
                    num = i + direction;
                }
            }
            // The first live unit from there on in the direction.
            for (int i = 0; i < units.Length; i++, num += direction)
            {
                if (num >= units.Length)
                {
                    num = 0;
                }
                if (num < 0)
                {
                    num = units.Length - 1;
                }
                if (units[num].IsAvailable)
                {
                    SetTarget(units[num]);
                    return;
                }
            }
        }

        /// <summary>
        /// Reverses Awake and Start: it clears the static slot, removes subscriptions, re-enables
        /// the UI listener and detaches from the target.
        /// </summary>
        private void OnDestroy()
        {
            DeleteInstance();
            StaticType.GameManager.RemoveSubscriber(this);
            StaticType.Input.RemoveSubscriber(this);
            StaticType.TriggerSystem.RemoveSubscriber(this);
            StaticType.Console.RemoveSubscriber(this);
            StaticType.Options.RemoveSubscriber(this);
            UnSubscribes();
            StaticContainer.UI.EnableListener(true);
            UnSubscribeFromTarget();
        }

        /// <summary>
        /// Undoes the four links that SetTarget makes. The target field itself is left for the
        /// caller to change.
        /// </summary>
        private void UnSubscribeFromTarget()
        {
            if (target == null)
            {
                return;
            }
            target.RemoveSubscriber(this);
            target.HPSystem.RemoveSubscriber(this);
            RemoveSubscriber(target);
            RemoveSubscriber(target.AimingBehaviour);
        }

        /// <summary>
        /// Only one focus may run at a time. focusRoutine is cleared only when the routine
        /// finishes, so requests during its delay are also ignored.
        /// </summary>
        private void SetFocusTarget(Transform lookTarget, Transform moveTarget, float time, float delay, float focusSpeed)
        {
            if (focusRoutine != null)
            {
                return;
            }
            focusRoutine = StartCoroutine(FocusRoutine(lookTarget, moveTarget, time, delay, focusSpeed));
        }

        /// <summary>
        /// The axes are zeroed before the flag is cleared, because the AxisX and AxisY setters
        /// reject writes once rotations are disabled.
        /// </summary>
        private void EnableRotations(bool value)
        {
            if (!value)
            {
                AxisX = AxisY = 0f;
            }
            enableRotations = value;
        }


        /// <summary>
        /// After the delay, it freezes input, makes the rig follow moveTarget, and turns the camera
        /// toward focusTarget for time seconds. It then eases back to the saved local rotation
        /// until within 1 degree, snaps to it and restores input. A null moveTarget leaves the rig
        /// on the unit.
        /// </summary>
        private IEnumerator FocusRoutine(Transform focusTarget, Transform moveTarget, float time, float delay, float focusSpeed)
        {
            yield return new WaitForSeconds(delay);
            EnableRotations(false);
            targetTransform = moveTarget;
            Quaternion localRotation = CameraTransform.localRotation;
            while (time >= 0f)
            {
                time -= Time.deltaTime;
                // Slerp by deltaTime times focusSpeed, so at 60 fps with a focusSpeed of 2 each
                // frame closes about 3.3% of the remaining angle.
                CameraTransform.rotation = Quaternion.Slerp(CameraTransform.rotation, Quaternion.LookRotation(focusTarget.position - CameraTransform.position), Time.deltaTime * focusSpeed);
                yield return new WaitForEndOfFrame();
            }
            targetTransform = null;

            while (Quaternion.Angle(CameraTransform.localRotation, localRotation) > 1f)
            {
                CameraTransform.localRotation = Quaternion.Slerp(CameraTransform.localRotation, localRotation, Time.deltaTime * focusSpeed);
                yield return new WaitForEndOfFrame();
            }
            CameraTransform.localRotation = localRotation;
            EnableRotations(true);
            focusRoutine = null;
        }

        protected void Subscribes()
        {
            // Pairs with UnSubscribes. Zoom toggles and kills arrive through Dispatcher rather
            // than Reaction.
            Dispatcher.Subscribe(EventId.ChangeZoomState, new Dispatcher.EventSubscribeHandler(ChangeZoomState), 3);
            Dispatcher.Subscribe(EventId.TankKilled, new Dispatcher.EventSubscribeHandler(OnUnitKilled), 3);
        }

        protected virtual void UnSubscribes()
        {
            Dispatcher.Unsubscribe(EventId.ChangeZoomState, new Dispatcher.EventSubscribeHandler(ChangeZoomState));
            Dispatcher.Unsubscribe(EventId.TankKilled, new Dispatcher.EventSubscribeHandler(OnUnitKilled));
        }

        protected virtual void OnUnitKilled(EventId id, EventInfo info)
        {
            EventInfo_II eventInfo_II = (EventInfo_II)info;
            int int1 = eventInfo_II.int1;
            int int2 = eventInfo_II.int2;
            if (StaticContainer.BattleController.CurrentUnit == null)
            {
                return;
            }
            // Acts only when the first id equals the local player's id and the Slomo call returns
            // true. It then resets zoom and, one second later, targets the unit found under the
            // second id, if that unit is detected.
            if (int1 == StaticContainer.BattleController.CurrentUnit.Data.playerId && StaticType.TimeDispatcher.Instance<ITimeDispatcher>().Slomo(0.1f, 0.2f, 1.5f, 1f))
            {
                OnZoomBtn(CameraState.Default);
                VehicleController vehicleController = null;
                if (StaticContainer.BattleController.Units.TryGetValue(int2, out vehicleController))
                {
                    if (vehicleController == null)
                    {
                        return;
                    }
                    if (!vehicleController.IsDetected)
                    {
                        return;
                    }
                    StartCoroutine(SetTargetRoutine(vehicleController));
                }
            }
        }

        /// <summary>
        /// The one-second wait lets the slomo begin before the view switches units.
        /// </summary>
        private IEnumerator SetTargetRoutine(IUnitBehaviour unit)
        {
            yield return new WaitForSeconds(1f);
            SetTarget(unit);
        }

        private void SetClippingPlanes(int quality)
        {
            Camera.farClipPlane = quality;
        }

        protected virtual void ChangeZoomState(EventId id, EventInfo ei)
        {
            OnZoomBtn();
        }

        /// <summary>
        /// Scrolling moves the zoom constraint by direction times Power times deltaTime. Once
        /// Constraints report Peaked, a positive scroll enters zoom. While not peaked, a negative
        /// scroll leaves zoom.
        /// </summary>
        protected virtual void OnZoomScroll(float direction)
        {
            zoomSettings.Constraints.Plus(direction * zoomSettings.Power * Time.deltaTime);
            if (zoomSettings.Constraints.Peaked)
            {
                if (direction > 0f)
                {
                    OnZoomBtn(CameraState.Zoom);
                }
                return;
            }
            if (direction < 0f)
            {
                OnZoomBtn(CameraState.Default);
            }
        }

        /// <summary>
        /// Switching targets first detaches from the old one. A null target only detaches. The same
        /// target is a no-op, so links are never doubled.
        /// </summary>
        public void SetTarget(IUnitBehaviour target)
        {
            if (this.target == target)
            {
                return;
            }
            UnSubscribeFromTarget();
            this.target = target;
            if (target != null)
            {
                // The rig takes the new target's rotation and the yaw pivot is reset, so the view
                // starts behind the unit. The yaw goal is then set to match the lock mode.
                transform.rotation = target.Transform.rotation;
                rotationTransform.localRotation = Quaternion.identity;
                if (!cameraLock)
                {
                    localEulerAnglesY = transform.eulerAngles.y;
                } else
                {
                    localEulerAnglesY = 0f;
                }
                Event(Message.SetAimer, new object[]{
                    target.Aimer
                });
                if (spectatorMode)
                {
                    Event(Message.OnSpectate, new object[]{
                        target
                    });
                }
                // Two-way links: the camera hears the unit and its HP system, and the unit and its
                // aiming behaviour hear the camera's broadcasts.
                target.AddSubscriber(this);
                target.HPSystem.AddSubscriber(this);
                AddSubscriber(target);
                AddSubscriber(target.AimingBehaviour);
                if (target.IsMine)
                {
                    if (CameraTransform != null)
                    {
                        // Converts the unit's CameraPoint from world space into the unit's local
                        // space and uses that as the camera's local position.
                        CameraTransform.localPosition = target.Transform.InverseTransformPoint(target.CameraPoint.position);
                    }
                    StaticType.TimeDispatcher.Instance<ITimeDispatcher>().StopSlomo();
                }
            }
        }

        /// <summary>
        /// Entering zoom saves the zoom distance, turns on depth of field and puts the camera on
        /// the cannon. Leaving restores the saved distance and the CameraPoint offset. Both
        /// branches read target, so a target must be set. After that, the FOV tween restarts and
        /// the new state is broadcast.
        /// </summary>
        private void OnZoomBtn(CameraState state)
        {
            if (currentState == state)
            {
                return;
            }
            if (state == CameraState.Zoom)
            {
                lastPositionZ = zoomSettings.Constraints.Current;
                zoomSettings.Constraints.Refresh();
                postProcessingSettings.SetDof(true);
                CameraTransform.position = target.TurretController.Cannon.position;
            }
            else
            {
                zoomSettings.Constraints.Current = lastPositionZ;
                postProcessingSettings.SetDof(false);
                CameraTransform.localPosition = target.CameraPoint.localPosition;
            }
            currentState = state;
            float camFOV = StateSettings[(int)currentState].FOV;
            Camera.cullingMask = (int)StateSettings[(int)currentState].Mask;

            // Stops the previous tween so only one routine drives the field of view.
            if (zoomRoutine != null)
            {
                StopCoroutine(zoomRoutine);
            }
            zoomRoutine = StartCoroutine(ZoomRoutine(camFOV));
            Event(Message.CameraStateSwitched, new object[]{
                Zoom
            });
        }

        protected virtual void OnZoomBtn()
        {
            // Toggles between Zoom and Default.
            OnZoomBtn((currentState == CameraState.Zoom) ? CameraState.Default : CameraState.Zoom);
        }

        protected void CheckJoystickZoomBtn()
        {
            if (TelroNo.Input.GetButtonDown("Zoom") && MoveTarget != null)
            {
                // The event comes back through the Dispatcher to ChangeZoomState, which toggles
                // zoom.
                Dispatcher.Send(EventId.ChangeZoomState, new EventInfo_SimpleEvent(), Dispatcher.EventTargetType.Local, 0);
            }
        }

        /// <summary>
        /// Steps the FOV toward the goal each frame until it is approximately equal, then snaps and
        /// announces the new state. For example, going from 60 to 30 at an FOVChangeSpeed of 60 per
        /// second takes 0.5 seconds.
        /// </summary>
        private IEnumerator ZoomRoutine(float camFOV)
        {
            while (!Mathf.Approximately(camFOV, Camera.fieldOfView))
            {
                SetFOV(camFOV);
                yield return new WaitForEndOfFrame();
            }
            Camera.fieldOfView = camFOV;
            Dispatcher.Send(EventId.ZoomStateChanged, new EventInfo_B(currentState == CameraState.Zoom), Dispatcher.EventTargetType.Local, 0);
        }

        private void SetFOV(float camFOV)
        {
            Camera.fieldOfView = Mathf.MoveTowards(Camera.fieldOfView, camFOV, zoomSettings.FOVChangeSpeed * Time.deltaTime);
        }


        private void FixedUpdate()
        {
            // The aim point is sent on every physics step, before the throttle below.
            SendPoint();

            frame++;
            if (frame % FrameRate != 0)
            {
                return;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                return;
            }
            if (target == null)
            {
                return;
            }
            // Clamps the caster result to between 0 and the gap from Current to Max. For example,
            // Current -8 and Max -2 allow 0 to 6. The last argument is true when the target is not
            // the local player's own unit.
            additionalPositionZ = Mathf.Clamp(caster.Cast(AxisX, Mathf.Abs(zoomSettings.Constraints.Current), target == null || !target.IsMine), 0f, Mathf.Abs(zoomSettings.Constraints.Current - zoomSettings.Constraints.Max));
        }


        /// <summary>
        /// Order matters: position, then rig rotation, then pivots, then distance. Follow runs
        /// last, so its autoAxis is used on the next frame.
        /// </summary>
        private void Update()
        {
            if (MoveTarget == null)
            {
                return;
            }
            Move();
            Rotation();
            LocalRotation();
            ZCorrection();
            Follow();
        }

        private void ZCorrection()
        {
            // In zoom, the camera is pinned to the cannon's world position every frame instead of
            // easing along Z.
            if (currentState == CameraState.Zoom)
            {
                CameraTransform.position = target.TurretController.Cannon.position;
                return;
            }
            MoveOnAxisZ();
        }

        private void LocalRotation()
        {
            if (spectatorMode)
            {
                // Spectating copies the target turret's yaw and the cannon end's pitch plus 6
                // degrees, ignoring the player's axes.
                rotationTransform.localEulerAngles = target.TurretController.Turret.localEulerAngles;
                joint.localEulerAngles = target.TurretController.CannonEnd.localEulerAngles + Vector3.right * 6f;
                return;
            }
            RotateX();
            RotateY();
        }

        /// <summary>
        /// The manual step and the automatic step are each checked against the pitch bounds. If
        /// either would reach a bound, the whole frame's pitch change is skipped. For example, with
        /// a Max of 60 and a goal of 59, a step of 2 is rejected. The automatic step applies only
        /// when the manual step is below 0.01.
        /// </summary>
        private void RotateX()
        {
            if (Mathf.Abs(ControlSensitivity.y) < 0.05f)
            {
                return;
            }
            float num = -AxisY * ControlSensitivity.y * Time.deltaTime;
            float num2 = -autoAxis.y * Mathf.Clamp01(ControlSensitivity.y * Time.deltaTime);
            if (localEulerAnglesX + num >= verticalAngles.Max || localEulerAnglesX + num <= verticalAngles.Min)
            {
                return;
            }
            if (localEulerAnglesX + num2 >= verticalAngles.Max || localEulerAnglesX + num2 <= verticalAngles.Min)
            {
                return;
            }
            localEulerAnglesX += num;
            if (Mathf.Abs(num) < 0.01f)
            {
                localEulerAnglesX += num2;
            }
            localEulerAnglesRoll.x = Mathf.LerpAngle(localEulerAnglesRoll.x, localEulerAnglesX, Time.deltaTime * 10f);
            joint.localEulerAngles = localEulerAnglesRoll;
        }

        /// <summary>
        /// Adds manual yaw, or automatic yaw when the mouse axis is idle. When unlocked or under
        /// alternative controls, the world-yaw goal becomes local by subtracting the rig's yaw.
        /// Under lock, the goal is relative and skewed by movement: with moveAxis.x at 1 fully
        /// lerped, the default moveAngle adds 45 degrees.
        /// </summary>
        private void RotateY()
        {
            localEulerAnglesY += AxisX * ControlSensitivity.x * Time.deltaTime;
            if (Mathf.Abs(AxisX) < 0.01f)
            {
                localEulerAnglesY += autoAxis.x * Mathf.Clamp01(ControlSensitivity.x * Time.deltaTime);
            }
            if (!cameraLock || alternativeControls)
            {
                localEulerAnglesYaw.y = Mathf.LerpAngle(localEulerAnglesYaw.y, localEulerAnglesY - transform.eulerAngles.y, Time.deltaTime * localEulerYSmooth);
            }
            else
            {
                moveAngleCalculate = Mathf.Lerp(moveAngleCalculate, moveAxis.x, Time.deltaTime * moveAngleLerp);
                localEulerAnglesYaw.y = Mathf.LerpAngle(localEulerAnglesYaw.y, localEulerAnglesY + moveAngleCalculate * moveAngle, Time.deltaTime * localEulerYSmooth);
            }
            rotationTransform.localEulerAngles = localEulerAnglesYaw;
        }

        /// <summary>
        /// Computes autoAxis for the next frame. While rotations are disabled it leaves autoAxis
        /// unchanged.
        /// </summary>
        private void Follow()
        {
            if (!enableRotations)
            {
                return;
            }
            if (lookTarget != null)
            {
                // Signed angles from the camera's forward to the aim point on lookTarget, around
                // the camera's up and right, clamped to -2 to 2.
                point = lookTarget.Transform.TransformPoint(target.AimPoint.LocalPoint);
                Vector3 normalized = point - CameraTransform.position;
                autoAxis.x = Mathf.Clamp(-normalized.AngleSigned(CameraTransform.forward, CameraTransform.up), VerticalRotationMin, VerticalRotationMax);
                autoAxis.y = Mathf.Clamp(normalized.AngleSigned(CameraTransform.forward, CameraTransform.right), VerticalRotationMin, VerticalRotationMax);
                return;
            }
            autoAxis.x = 0f;
            // Without vertical control, pitch drifts back to the state's default roll. For
            // example, a goal of 20 with a default of 10 gives autoAxis.y = 2. Within 3 degrees
            // the goal snaps to the default.
            if (!cameraVerticalControl && !alternativeControls)
            {
                float defaultRoll = StateSettings[(int)currentState].DefaultRoll;
                if (Mathf.Abs(localEulerAnglesX - defaultRoll) > 3f)
                {
                    autoAxis.y = Mathf.Clamp(localEulerAnglesX - defaultRoll, -2f, 2f);
                }
                else
                {
                    autoAxis.y = 0f;
                    localEulerAnglesX = defaultRoll;
                    return;
                }
            }
            else
            {
                autoAxis.y = 0f;
            }
        }

        /// <summary>
        /// Eases local Z toward the zoom constraint plus the caster offset, reusing
        /// localEulerYSmooth as the rate.
        /// </summary>
        private void MoveOnAxisZ()
        {
            Vector3 localPosition = CameraTransform.localPosition;
            localPosition.z = Mathf.Lerp(localPosition.z, zoomSettings.Constraints.Current + additionalPositionZ, Time.deltaTime * localEulerYSmooth);
            CameraTransform.localPosition = localPosition;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            caster.Draw();
            if (lookTarget != null)
            {
                Debug.DrawLine(point, CameraTransform.position, Color.red);
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(point, 0.25f);
            }
        }

        /// <summary>
        /// Puts the rig on the move target, pulled back along its forward by up to 2 units as the
        /// speed percent reaches 0.75. For example, a percent of 0.375 gives a distance goal of
        /// 0.5, which is 1 unit back. Alternative controls remove the pull-back.
        /// </summary>
        private void Move()
        {
            Vector3 position = MoveTarget.position;
            if (target != null)
            {
                distance = Mathf.Lerp(distance, Mathf.Clamp(target.Settings[Setting.MovingSpeed, false].Percent, 0f, 0.75f) / 0.75f, Time.deltaTime * 4f);
                if (alternativeControls)
                {
                    distance = 0f;
                }
                position -= MoveTarget.forward * distance * 2f;
            }
            transform.position = position;
        }

        /// <summary>
        /// Slerps the rig toward the move target. Under lock, yaw is copied from the target
        /// immediately and only pitch and roll are smoothed. Under alternative controls the rig's
        /// rotation is left alone.
        /// </summary>
        private void Rotation()
        {
            if (alternativeControls)
            {
                return;
            }
            Quaternion rotation = transform.rotation;
            rotation = Quaternion.Slerp(rotation, MoveTarget.rotation, Time.deltaTime * cameraSmooth);
            if (cameraLock)
            {
                Vector3 eulerAngles = rotation.eulerAngles;
                eulerAngles.y = MoveTarget.eulerAngles.y;
                rotation = Quaternion.Euler(eulerAngles);
            }
            transform.rotation = rotation;
        }

        /// <summary>
        /// Casts up to MaxDist along the camera's forward against the mask. On a hit it sends the
        /// hit point and feeds the distance to depth of field. Otherwise it sends the point MaxDist
        /// ahead along with the unfilled hitInfo.
        /// </summary>
        private void SendPoint()
        {
            RaycastHit hitInfo;
            Vector3 vector = CameraTransform.position + CameraTransform.forward * MaxDist;
            if (Physics.Raycast(CameraTransform.position, CameraTransform.forward, out hitInfo, MaxDist, mask))
            {
                vector = hitInfo.point;
                postProcessingSettings.SetDistance(hitInfo.distance);
            }
            Event(Message.CameraChangedPoint, new object[]{
                vector,
                hitInfo
            });
        }
    }
}
