// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIContent, GUIUtility, TextEditor,
// Event, TextAnchor) and its text measuring (TextGenerator, TextGenerationSettings). Controls keep
// their state; nothing is drawn and no IMGUI control is ever clicked. Each frame's OnGUI pass records the
// windows, labels and fields it shows (as text), and carries the key and text the device sent to IMGUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIContent
    {
        internal readonly string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyle
    {
        private static GUIStyle noneStyle;

        public static GUIStyle none
        {
            get { return noneStyle ?? (noneStyle = new GUIStyle()); }
        }

        public TextAnchor alignment { get; set; }

        public bool richText { get; set; }
    }

    /// <summary>The event being handled; outside Unity's GUI loop it is a blank event.</summary>
    public sealed class Event
    {
        private static readonly Event blank = new Event();

        // The device's key event for this frame's OnGUI pass (a blank event outside it).
        internal static Event pending;

        public static Event current
        {
            get { return pending ?? blank; }
        }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        /// <summary>Marks the event as handled: it becomes a Used event.</summary>
        public void Use()
        {
            type = EventType.Used;
        }
    }

    public class TextEditor
    {
        private int cursorIndex;

        public string text { get; set; } = string.Empty;

        public void MoveTextEnd()
        {
            cursorIndex = text == null ? 0 : text.Length;
        }
    }

    public static class GUIUtility
    {
        private static readonly Dictionary<KeyValuePair<Type, int>, object> states = new Dictionary<KeyValuePair<Type, int>, object>();

        public static int keyboardControl { get; set; }

        /// <summary>One state object per type and control id, made on first request.</summary>
        public static object GetStateObject(Type t, int controlID)
        {
            KeyValuePair<Type, int> key = new KeyValuePair<Type, int>(t, controlID);
            object state;
            if (!states.TryGetValue(key, out state))
            {
                state = Activator.CreateInstance(t);
                states[key] = state;
            }
            return state;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static string nextControlName;
        private static string focusedControl;

        // Text the device typed into the focused (or first) text field, taken by the next TextField call.
        private static string typed;
        private static System.Text.StringBuilder shown = new System.Text.StringBuilder();
        private static string lastShown = string.Empty;

        /// <summary>What the last OnGUI pass showed, rich-text tags removed.</summary>
        internal static string Shown
        {
            get { return lastShown; }
        }

        internal static void Type(string text)
        {
            typed = text;
        }

        internal static void BeginPass(KeyCode key)
        {
            shown.Clear();
            Event.pending = key == KeyCode.None ? null : new Event { type = EventType.KeyDown, keyCode = key };
        }

        internal static void EndPass()
        {
            Event.pending = null;
            typed = null;
            lastShown = System.Text.RegularExpressions.Regex.Replace(shown.ToString(), "<[^>]*>", string.Empty);
        }

        /// <summary>Runs the window's contents at once, as Unity does inside OnGUI, and keeps its place.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
        {
            shown.Append("== ").Append(content == null ? string.Empty : content.text).Append('\n');
            func(id);
            return clientRect;
        }

        public static void Label(Rect position, string text)
        {
            Show(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Show(text);
        }

        private static void Show(string text)
        {
            foreach (string line in (text ?? string.Empty).Split('\n'))
            {
                if (line.Length > 0)
                {
                    shown.Append("  ").Append(line).Append('\n');
                }
            }
        }

        /// <summary>Returns the text the device typed into this field this frame, otherwise the text unchanged.</summary>
        public static string TextField(Rect position, string text)
        {
            string name = nextControlName;
            nextControlName = null;
            if (typed != null && (focusedControl == null || focusedControl == name))
            {
                text = typed;
                typed = null;
            }
            shown.Append("  [").Append(name).Append(": ").Append(text).Append("]\n");
            return text;
        }

        /// <summary>Never pressed: no IMGUI control is clicked here.</summary>
        public static bool Button(Rect position, string text)
        {
            nextControlName = null;
            return false;
        }

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static void FocusControl(string name)
        {
            focusedControl = name;
        }
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public Vector2 generationExtents;
    }

    /// <summary>
    /// Measures text as if every character were half the font size wide; lines wrap at the
    /// generation width when one is given.
    /// </summary>
    public class TextGenerator
    {
        private int lines;
        private int visible;

        public int lineCount
        {
            get { return lines; }
        }

        public int characterCountVisible
        {
            get { return visible; }
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            return str == null ? 0f : CharWidth(settings) * str.Length;
        }

        internal void Populate(string str, TextGenerationSettings settings)
        {
            lines = 0;
            visible = 0;
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            float width = settings.generationExtents.x;
            float charWidth = CharWidth(settings);
            foreach (string line in str.Split('\n'))
            {
                if (width <= 0f || charWidth <= 0f)
                {
                    lines++;
                    continue;
                }
                lines += Math.Max(1, (int)Math.Ceiling(line.Length * charWidth / width));
            }
            visible = str.Length;
        }

        private static float CharWidth(TextGenerationSettings settings)
        {
            return settings.fontSize * 0.5f;
        }
    }
}
