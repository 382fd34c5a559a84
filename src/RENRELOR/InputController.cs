/*
 * Turns Unity input, Rewired joysticks and axis values sent by the UI into Button and Axis
 * messages for its subscribers, and registers itself in StaticContainer under StaticType.Input.
 * Each frame, Update reads taps, then buttons, then axes. Raw axis values are written per sender
 * into the logger container, and an axis is broadcast only when LoggerContainer's value for it
 * differs from the last broadcast value archived there. Outgoing messages pass through the
 * enableControls flag and the two deny lists, which Reaction edits on enable, window, battle and
 * tutorial messages. Start reads the Options service and links both ways with the UI service, so
 * both must be registered by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Rewired;

namespace RENRELOR
{
    public class InputController : MonoBehaviour, IInput
    {
        /// <summary>
        /// When set, incoming Button and Axis messages and double taps are logged, and DebugInput
        /// shows every sender's axis values through PSYGUI each frame.
        /// </summary>
        [SerializeField] private bool debug;
        /// <summary>
        /// Start builds the name array from this one in the same order. ButtonDown and ButtonUp
        /// take an index into it, and an out-of-range index throws.
        /// </summary>
        [SerializeField] private ButtonKey[] buttonsEnums;
        [SerializeField] private Axis[] axisesEnums;
        [SerializeField] private bool isMobile;
        /// <summary>
        /// Entries here are dropped both when sent by SendButton or SendAxis and when received in
        /// Reaction. EnableButton and EnableAxis edit the lists, and SkipTutor clears both.
        /// </summary>
        [SerializeField] private List<ButtonKey> denyButtons;
        [SerializeField] private List<Axis> denyAxises;

        [SerializeField] private ControlsType controlsType;

        /// <summary>
        /// Longest gap in seconds between two presses for DoubleTap to treat them as a double tap.
        /// </summary>
        [SerializeField] private float tapTimer = 0.1f;
        /// <summary>
        /// Pixels trimmed from each screen edge to form the double-tap area. For example, a
        /// 1920x1080 screen gives a rect at (128,128) sized 1664x824.
        /// </summary>
        [SerializeField] private Vector2 tapOffsets = new Vector2(128f, 128f);
        private Rect rect = new Rect();

        private bool doubleTapShot;
        private bool cameraVerticalControl;
        /// <summary>
        /// When false, SendAxis sends nothing and SendButton passes only Esc, Tab, Cursor and
        /// Enter.
        /// </summary>
        private bool enableControls = true;

        /// <summary>
        /// Time.time of the press that opened the current double-tap window.
        /// </summary>
        private float timer;
        private float oldScroll;
        private Coroutine fireRoutine;

        private Vector2 mousePosition;

        /// <summary>
        /// Unity Input names built in Start from the enum arrays, index for index.
        /// </summary>
        private string[] axises;
        private string[] buttons;

        private InputLoggersContainer loggerContainer;
        public InputLoggersContainer LoggerContainer
        {
            get
            {
                if (loggerContainer == null)
                {
                    loggerContainer = new InputLoggersContainer();
                }

                return loggerContainer;
            }
        }

        /// <summary>
        /// Serialized lists can be null, so these getters create empty lists on first use.
        /// </summary>
        private List<ButtonKey> DenyButtons
        {
            get
            {
                if (denyButtons == null)
                {
                    denyButtons = new List<ButtonKey>();
                }
                return denyButtons;
            }
        }
        private List<Axis> DenyAxises
        {
            get
            {
                if (denyAxises == null)
                {
                    denyAxises = new List<Axis>();
                }
                return denyAxises;
            }
        }

        /// <summary>
        /// The getter adds a class prefix, and the setter renames the object this component is on.
        /// </summary>
        public string Description
        {
            get
            {
                return "[InputController] " + name;
            }
            set
            {
                name = value;
            }
        }

        private List<ISubscriber> subscribers;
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
        /// Adding a subscriber that is already present does nothing, so each subscriber is called
        /// at most once per Event.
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

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        /// <summary>
        /// Handles messages from the services this object subscribes to. Most cases only change
        /// filters or the enabled flag, and only the Button case re-broadcasts.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Button:
                    if (!enableControls)
                    {
                        return;
                    }

                    // Buttons tagged Manager were sent by SendButton here, so they are ignored
                    // instead of being broadcast a second time.
                    if (parameters.Get<InputSender>(0) == InputSender.Manager)
                    {
                        return;
                    }

                    // Clearing both lists before the deny check lets SkipTutor through even if it
                    // is itself denied, and lifts every button and axis restriction at once.
                    if (parameters.Get<ButtonKey>(0) == ButtonKey.SkipTutor)
                    {
                        DenyAxises.Clear();
                        DenyButtons.Clear();
                    }
                    
                    if (DenyButtons.Contains(parameters.Get<ButtonKey>(0)))
                    {
                        Debug.LogErrorFormat("{0}:: deny button contains '{1}'", name, parameters.Get<ButtonKey>(0));
                        return;
                    }

                    if (debug)
                    {
                        Debug.LogWarningFormat("{0}>>{1}:{2}", name, message, parameters.ToFullString());
                    }

                    Event(message, parameters);
                    break;

                case Message.EnableAxis:
                    // A true flag removes the axis from the deny list, and false adds it unless it
                    // is already there.
                    if (parameters.Get<bool>(0))
                    {
                        DenyAxises.Remove(parameters.Get<Axis>(0));
                    }
                    else if (!DenyAxises.Contains(parameters.Get<Axis>(0)))
                    {
                        DenyAxises.Add(parameters.Get<Axis>(0));
                    }
                    break;

                case Message.EnableButton:
                    if (parameters.Get<bool>(0))
                    {
                        DenyButtons.Remove(parameters.Get<ButtonKey>(0));
                    }
                    else if (!DenyButtons.Contains(parameters.Get<ButtonKey>(0)))
                    {
                        DenyButtons.Add(parameters.Get<ButtonKey>(0));
                    }
                    break;

                case Message.Axis:
                    if (parameters.Get<InputSender>(0) == InputSender.Manager)
                    {
                        return;
                    }

                    if (debug)
                    {
                        Debug.LogWarningFormat("{0}>>{1}:{2}", name, message, parameters.ToFullString());
                    }

                    Axis axisEnum = parameters.Get<Axis>(0);

                    // Vertical camera input from the UI is ignored unless the
                    // CameraVerticalControl option is on.
                    if (axisEnum == Axis.Mouse_Y && !cameraVerticalControl)
                    {
                        return;
                    }

                    if (DenyAxises.Contains(axisEnum))
                    {
                        return;
                    }

                    // UI axis values are not broadcast here. They are stored under the UI sender
                    // and reach subscribers from AxisesUpdate once LoggerContainer.GetAxis for
                    // that axis changes.
                    LoggerContainer.SetAxis(InputSender.UI, axisEnum, parameters.Get<float>(0));
                    break;

                case Message.PrepareToEndBattle:
                    EnableControls(false);
                    break;

                case Message.WindowOpened:
                    PSYWindow o = parameters.Get<PSYWindow>(0);

                    switch (o)
                    {
                        case PSYWindow.UnitSelection:
                        case PSYWindow.EndBattle:
                        case PSYWindow.Settings:
                            // Opening these windows disables controls only during battle, but
                            // closing them re-enables controls in any scene.
                            if (StaticContainer.SceneManager.InBattle)
                            {
                                EnableControls(false);
                            }
                            break;
                    }
                    break;

                case Message.WindowClosed:
                    PSYWindow p = parameters.Get<PSYWindow>(0);

                    switch (p)
                    {
                        case PSYWindow.UnitSelection:
                        case PSYWindow.EndBattle:
                        case PSYWindow.Settings:
                            EnableControls(true);
                            break;
                    }
                    break;

                case Message.SettingsChanged:
                    // Refreshes the cached copies of these options that Start first read.
                    cameraVerticalControl = StaticType.Options.Instance<IOptions>().CameraVerticalControl;
                    doubleTapShot = StaticType.Options.Instance<IOptions>().DoubleTapShot;
                    break;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.Input;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public ControlsType ControlsType
        {
            get { return controlsType; }
        }

        /// <summary>
        /// In the editor, the serialized isMobile flag stands in for the platform check, so mobile
        /// paths can be tried on a desktop.
        /// </summary>
        public bool IsMobile
        {
            get
            {
                if (Application.isEditor)
                {
                    return isMobile;
                }
                else
                {
                    return Application.isMobilePlatform;
                }
            }
        }

        /// <summary>
        /// Zeroes every configured axis before changing the flag. When disabling, the zeros still
        /// go out because enableControls is still true, so held axes stop. When enabling from a
        /// disabled state, SendAxis drops them.
        /// </summary>
        private void EnableControls(bool enable, bool sendAxis = true)
        {
            if (sendAxis)
            {
                for (int i = 0; i < axisesEnums.Length; i++)
                {
                    SendAxis(axisesEnums[i], 0);
                }
            }

            enableControls = enable;
        }

        /// <summary>
        /// Replaces the array, but the axis name array is built once in Start from whatever array
        /// is present then.
        /// </summary>
        public void AddAxises(Axis[] axises)
        {
            this.axisesEnums = axises;
        }

        public void AddButtons(ButtonKey[] buttons)
        {
            this.buttonsEnums = buttons;
        }

        #region MonoBehaviour

        private void Awake()
        {
            // The object survives scene loads, and the screen is kept from sleeping while the game
            // runs.
            DontDestroyOnLoad(this);

            SaveInstance();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        private void OnDestroy()
        {
            DeleteInstance();
            // Removes this object from the UI service's subscribers, reversing the AddSubscriber
            // call in Start.
            StaticType.UI.RemoveSubscriber(this);
        }

        private void Start()
        {
            cameraVerticalControl = StaticType.Options.Instance<IOptions>().CameraVerticalControl;
            doubleTapShot = StaticType.Options.Instance<IOptions>().DoubleTapShot;

            // Unity's Input.GetButton and Input.GetAxis are called with the enum names, so each
            // name must exist in the Input Manager.
            buttons = new string[buttonsEnums.Length];

            for (int i = 0; i < buttonsEnums.Length; i++)
            {
                buttons[i] = buttonsEnums[i].ToString();
            }

            axises = new string[axisesEnums.Length];

            for (int i = 0; i < axisesEnums.Length; i++)
            {
                axises[i] = axisesEnums[i].ToString();
            }

            // Links both ways: this object receives UI messages, and the UI instance receives
            // everything this object broadcasts.
            StaticType.UI.AddSubscriber(this);
            AddSubscriber((ISubscriber)StaticType.UI.Instance());
        }

        private void Update()
        {
            TapsUpdate();
            ButtonsUpdate();
            AxisesUpdate();
            DebugInput();
        }

        private void DebugInput()
        {
            if (!debug)
            {
                return;
            }

            for (int i = 0; i < LoggerContainer.Loggers.Count; i++)
            {
                InputLogger logger = LoggerContainer.Loggers[i];

                // Keys are stored as ints and are cast back to Axis for the label.
                foreach (KeyValuePair<int, float> pair in logger.Axis)
                {
                    PSYGUI.Debug(string.Format("{0}=>{1}", logger.Sender, (Axis)pair.Key), pair.Value);
                }
            }
        }

        public void ButtonDown(int button)
        {
            SendButton(buttonsEnums[button], ButtonMode.Down);
        }

        public void ButtonUp(int button)
        {
            SendButton(buttonsEnums[button], ButtonMode.Up);
        }

        private void ExternalAxisUpdate()
        {
            // On mobile, the camera X axis and the movement axes come from TelroNo.Input under the
            // External sender.
            if (IsMobile)
            {
                LoggerContainer.SetAxis(InputSender.External, Axis.Mouse_X, TelroNo.Input.GetAxis("Turret Rotation X"));
                LoggerContainer.SetAxis(InputSender.External, Axis.Horizontal, TelroNo.Input.GetAxis("Horizontal"));
                LoggerContainer.SetAxis(InputSender.External, Axis.Vertical, TelroNo.Input.GetAxis("Vertical"));
            }

            // Any connected joystick switches controlsType to Gamepad. The first joystick's axes 0
            // and 1 drive Horizontal and Vertical, and axes 2 and 3 drive the camera only while in
            // battle.
            if (ReInput.controllers.joystickCount > 0)
            {
                if (controlsType != ControlsType.Gamepad)
                {
                    controlsType = ControlsType.Gamepad;
                }

                if (StaticContainer.SceneManager.InBattle)
                {
                    LoggerContainer.SetAxis(InputSender.External, Axis.Mouse_X, ReInput.controllers.Joysticks[0].GetAxis(2));
                    LoggerContainer.SetAxis(InputSender.External, Axis.Mouse_Y, ReInput.controllers.Joysticks[0].GetAxis(3));
                }
                LoggerContainer.SetAxis(InputSender.External, Axis.Vertical, ReInput.controllers.Joysticks[0].GetAxis(1));
                LoggerContainer.SetAxis(InputSender.External, Axis.Horizontal, ReInput.controllers.Joysticks[0].GetAxis(0)); 
            }
            else
            {
                // With no joystick, a Gamepad type falls back to Mobile or Desktop. Any other type
                // is left as it is.
                if (controlsType == ControlsType.Gamepad)
                {
                    controlsType = (IsMobile) ? ControlsType.Mobile : ControlsType.Desktop;
                }
            }
        }

        private void AxisesUpdate()
        {
            ExternalAxisUpdate();

            for (int i = 0; i < axises.Length; i++)
            {
                string axis = axises[i];
                float value = 0f;

                Axis axisEnum = axisesEnums[i];

                // On a mobile build, the mouse and scroll axes are not read from Unity Input and
                // are left to the External and UI sources. Every other axis is read each frame
                // under the Manager sender.
                if (Application.isEditor || !IsMobile || (axisEnum != Axis.Mouse_X && axisEnum != Axis.Mouse_Y && axisEnum != Axis.Mouse_Scroll))
                {
                    LoggerContainer.SetAxis(InputSender.Manager, axisEnum, Input.GetAxis(axis));
                }

                value = LoggerContainer.GetAxis(axisEnum);

                float oldValue = LoggerContainer.GetAxis(InputSender.Archive, axisEnum);

                // Only changes are broadcast. SendAxis stores the sent value under Archive, and
                // later frames compare against it.
                if (value == oldValue)
                {
                    continue;
                }

                SendAxis(axisEnum, value);

                // Mathf.Sign returns 1 for zero. So this fires on a rise from zero (0 to 0.7: the
                // signs match, but oldValue is 0), on a sign flip (0.7 to -0.4), and on a drop
                // from negative to zero (-0.4 to 0), where value 0 makes SendInterfaceButtons send
                // nothing.
                if ((Mathf.Sign(value) != Mathf.Sign(oldValue)) ||
                    (oldValue == 0 && Mathf.Abs(value) > 0)
                   )
                {
                    SendInterfaceButtons(axisEnum, value);
                }
            }
        }

        /// <summary>
        /// On regaining focus, a Cursor Up is broadcast straight through Event, skipping
        /// SendButton's enable and deny checks and carrying no Manager tag.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Event(Message.Button, ButtonKey.Cursor, ButtonMode.Up);
            }
        }

        private void SendButton(ButtonKey button, ButtonMode mode)
        {
            // These four keys pass even while controls are disabled. The deny list below still
            // applies to them.
            if (button != ButtonKey.Esc &&
                button != ButtonKey.Tab &&
                button != ButtonKey.Cursor &&
                button != ButtonKey.Enter &&
                !enableControls)
            {
                return;
            }

            if (DenyButtons.Contains(button))
            {
                return;
            }

            // The Manager tag lets Reaction recognise these messages if they come back, and ignore
            // them.
            Event(Message.Button, button, mode, InputSender.Manager);
        }

        private void SendAxis(Axis axis, float value)
        {
            if (!enableControls)
            {
                return;
            }

            if (DenyAxises.Contains(axis))
            {
                return;
            }

            // Archive is written only when the axis was actually sent, so a blocked value keeps
            // differing from Archive on later frames.
            Event(Message.Axis, axis, value, InputSender.Manager);
            LoggerContainer.SetAxis(InputSender.Archive, axis, value);
        }

        /// <summary>
        /// Turns an axis that just left zero or flipped sign into a single Down press in the
        /// matching direction. Axes other than Horizontal and Vertical send nothing.
        /// </summary>
        private void SendInterfaceButtons(Axis axisEnum, float value)
        {
            switch (axisEnum)
            {
                case Axis.Horizontal:
                    if (value < 0)
                    {
                        SendButton(ButtonKey.Left, ButtonMode.Down);
                    }
                    else if (value > 0)
                    {
                        SendButton(ButtonKey.Right, ButtonMode.Down);
                    }
                    break;

                case Axis.Vertical:
                    if (value < 0)
                    {
                        SendButton(ButtonKey.Down, ButtonMode.Down);
                    }
                    else if (value > 0)
                    {
                        SendButton(ButtonKey.Up, ButtonMode.Down);
                    }
                    break;
            }
        }

        /// <summary>
        /// A press more than tapTimer after the recorded one only restarts the window, while a
        /// second press within tapTimer and inside rect fires. For example, with tapTimer 0.1,
        /// presses at 5.00 and 5.08 fire, while 5.00 and 5.15 just move timer to 5.15. Firing does
        /// not move timer, so a third press still within 0.1 of the first fires again.
        /// </summary>
        private void DoubleTap()
        {
            if (!StaticType.Options.Instance<IOptions>().DoubleTapShot)
            {
                return;
            }            
            
            // The rect is rebuilt on every call so it follows changes in screen size.
            rect.Set(tapOffsets.x, tapOffsets.y, Screen.width - tapOffsets.x * 2f, Screen.height - tapOffsets.y * 2f);

            if (Input.GetMouseButtonDown(0))
            {
                if (Time.time - timer > tapTimer)
                {
                    timer = Time.time;
                    return;
                }

                if (!rect.Contains(Input.mousePosition))
                {
                    return;
                }

                if (debug)
                {
                    Debug.LogError("Double Tap!");
                }

                fireRoutine = StartCoroutine(SendFireRoutine());
            }
        }

        /// <summary>
        /// Off mobile, the left mouse button maps directly to Fire1 down and up. On mobile, this
        /// method maps nothing.
        /// </summary>
        private void Touches()
        {
            if (!IsMobile)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    SendButton(ButtonKey.Fire1, ButtonMode.Down);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    SendButton(ButtonKey.Fire1, ButtonMode.Up);
                }
            }
        }

        private void TapsUpdate()
        {
            DoubleTap();
            Touches();
        }

        /// <summary>
        /// Sends a Down, then the matching Up one frame later, so a double tap reads as a single
        /// short Fire1 press.
        /// </summary>
        private IEnumerator SendFireRoutine()
        {
            SendButton(ButtonKey.Fire1, ButtonMode.Down);

            yield return null;

            SendButton(ButtonKey.Fire1, ButtonMode.Up);
        }

        private void ButtonsUpdate()
        {
            // Escape is checked by key code on its own, whether or not Esc is in the configured
            // buttons.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SendButton(ButtonKey.Esc, ButtonMode.Down);
            }
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                SendButton(ButtonKey.Esc, ButtonMode.Up);
            }

            for (int i = 0; i < buttons.Length; i++)
            {
                // Zoom is not read from Unity Input on mobile.
                if (buttonsEnums[i] == ButtonKey.Zoom && IsMobile)
                {
                    continue;
                }

                string button = buttons[i];

                if (Input.GetButtonDown(button))
                {
                    SendButton(buttonsEnums[i], ButtonMode.Down);
                }
                // Press goes out every frame the button is held, including the frame that sent
                // Down.
                if (Input.GetButton(button))
                {
                    SendButton(buttonsEnums[i], ButtonMode.Press);
                }
                if (Input.GetButtonUp(button))
                {
                    // Releasing Cursor always re-enables controls. If controls were already
                    // enabled, EnableControls also broadcasts zero on every axis that is not
                    // denied.
                    if (buttonsEnums[i] == ButtonKey.Cursor)
                    {
                        EnableControls(true);
                    }

                    SendButton(buttonsEnums[i], ButtonMode.Up);
                }
            }
        }
        #endregion
    }
}
