// Stand-in for Unity's Input, KeyCode and Touch: reads the key, axis/button, mouse and touch state that the host
// sets through EngineLoop (SetKey, SetAxis, SetMouse, SetTouches). Down/Up flags last exactly one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        BackQuote = 96,
        B = 98,
        G = 103,
        T = 116,
        UpArrow = 273,
        DownArrow = 274,
        F11 = 292,
    }

    public struct Touch
    {
        private Vector2 m_Position;
        private Vector2 m_DeltaPosition;

        public Vector2 position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public Vector2 deltaPosition
        {
            get { return m_DeltaPosition; }
            set { m_DeltaPosition = value; }
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();
        private static readonly bool[] mouseHeld = new bool[3];
        private static readonly bool[] mouseDown = new bool[3];
        private static readonly bool[] mouseUp = new bool[3];
        private static Vector3 s_MousePosition;
        private static Touch[] s_Touches = new Touch[0];

        public static float GetAxis(string axisName)
        {
            return axisName != null && axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        // A button is an axis whose value is not zero.
        public static bool GetButton(string buttonName)
        {
            return GetAxis(buttonName) != 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonName != null && buttonsDown.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonName != null && buttonsUp.Contains(buttonName);
        }

        public static bool GetKey(string name)
        {
            return TryParseKey(name, out KeyCode key) && keysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < 3 && mouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < 3 && mouseUp[button];
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        // Unity's key names: "b", "space", "return", "escape", "tab", "up", "down", "`", "f11".
        private static bool TryParseKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            switch (name.ToLowerInvariant())
            {
                case "up": key = KeyCode.UpArrow; return true;
                case "down": key = KeyCode.DownArrow; return true;
                case "`": key = KeyCode.BackQuote; return true;
                case "enter": key = KeyCode.Return; return true;
            }
            return Enum.TryParse(name, true, out key);
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                if (keysHeld.Add(key))
                {
                    keysDown.Add(key);
                }
            }
            else if (keysHeld.Remove(key))
            {
                keysUp.Add(key);
            }
        }

        internal static void SetAxis(string name, float value)
        {
            bool wasPressed = GetButton(name);
            axes[name] = value;
            bool pressed = value != 0f;
            if (pressed && !wasPressed)
            {
                buttonsDown.Add(name);
            }
            else if (!pressed && wasPressed)
            {
                buttonsUp.Add(name);
            }
        }

        internal static void SetMouse(Vector3 position, int button, bool down)
        {
            s_MousePosition = position;
            if (button < 0 || button >= 3 || mouseHeld[button] == down)
            {
                return;
            }
            mouseHeld[button] = down;
            if (down)
            {
                mouseDown[button] = true;
            }
            else
            {
                mouseUp[button] = true;
            }
        }

        internal static void SetTouches(Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            Array.Clear(mouseDown, 0, 3);
            Array.Clear(mouseUp, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            keysHeld.Clear();
            axes.Clear();
            Array.Clear(mouseHeld, 0, 3);
            s_MousePosition = Vector3.zero;
            s_Touches = new Touch[0];
        }
    }
}
