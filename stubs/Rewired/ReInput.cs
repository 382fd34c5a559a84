// Stand-in for Rewired (Guavaman's input system): ReInput, Player, the input-event types and the InputManager
// component. Action values come from the host through the stand-in-only ReInput.SetAxis/SetButton; the
// InputManager's Update calls the delegates added for an action (AxisActive while the value is non-zero,
// AxisInactive while it is zero), so a change reaches the game on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum UpdateLoopType
    {
        Update
    }

    public enum InputActionEventType
    {
        AxisActive,
        AxisInactive
    }

    public struct InputActionEventData
    {
        private readonly float axis;

        internal InputActionEventData(float axis)
        {
            this.axis = axis;
        }

        public float GetAxis()
        {
            return axis;
        }
    }

    public static class ReInput
    {
        private static readonly Dictionary<string, float> actionValues = new Dictionary<string, float>();
        private static InputManager manager;

        public static bool isReady
        {
            get
            {
                EnsureManager();
                return true;
            }
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>Stand-in only: the host sets an action's axis value (e.g. "Horizontal", "Turret Rotation X").</summary>
        public static void SetAxis(string action, float value)
        {
            EnsureManager();
            actionValues[action] = value;
        }

        /// <summary>Stand-in only: the host presses (1) or releases (0) a button action.</summary>
        public static void SetButton(string action, bool pressed)
        {
            SetAxis(action, pressed ? 1f : 0f);
        }

        internal static float GetValue(string action)
        {
            float value;
            return action != null && actionValues.TryGetValue(action, out value) ? value : 0f;
        }

        internal static void EnsureManager()
        {
            if (manager != null)
            {
                return;
            }
            if (!ReferenceEquals(manager, null))
            {
                // The manager was destroyed (or the engine reset): as Rewired, its delegates and values go with it.
                players.Player0.Clear();
                actionValues.Clear();
            }
            manager = UnityEngine.Object.FindObjectOfType<InputManager>();
            if (manager == null)
            {
                GameObject gameObject = new GameObject("Rewired Input Manager");
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                manager = gameObject.AddComponent<InputManager>();
            }
        }

        internal static void Dispatch(InputManager caller)
        {
            EnsureManager();
            if (caller == manager)
            {
                players.Player0.Dispatch();
            }
        }

        public sealed class PlayerHelper
        {
            internal readonly Player Player0 = new Player();

            public Player GetPlayer(int playerId)
            {
                return playerId == 0 ? Player0 : null;
            }
        }

        public sealed class ControllerHelper
        {
            /// <summary>No joystick is plugged in.</summary>
            public int joystickCount
            {
                get { return 0; }
            }

            public IList<Joystick> Joysticks { get; } = new List<Joystick>();
        }
    }

    public sealed class Joystick
    {
        public float GetAxis(int index)
        {
            return 0f;
        }
    }

    public sealed class Player
    {
        private sealed class Listener
        {
            public Action<InputActionEventData> Callback;
            public UpdateLoopType UpdateLoop;
            public InputActionEventType EventType;
            public string ActionName;
        }

        private readonly List<Listener> listeners = new List<Listener>();

        internal Player()
        {
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            listeners.Add(new Listener { Callback = callback, UpdateLoop = updateLoop, EventType = eventType, ActionName = actionName });
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            listeners.RemoveAll(l => l.Callback == callback);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            listeners.RemoveAll(l => l.Callback == callback && l.UpdateLoop == updateLoop && l.EventType == eventType && l.ActionName == actionName);
        }

        internal void Clear()
        {
            listeners.Clear();
        }

        internal void Dispatch()
        {
            // A delegate may add or remove delegates; those changes count from the next frame.
            foreach (Listener listener in listeners.ToArray())
            {
                if (!listeners.Contains(listener))
                {
                    continue;
                }
                float value = ReInput.GetValue(listener.ActionName);
                bool active = value != 0f;
                if (active == (listener.EventType == InputActionEventType.AxisActive))
                {
                    listener.Callback(new InputActionEventData(value));
                }
            }
        }
    }

    /// <summary>The scene's Rewired component; the stand-in creates one when none exists.</summary>
    public class InputManager : MonoBehaviour
    {
        private void Update()
        {
            ReInput.Dispatch(this);
        }
    }
}
