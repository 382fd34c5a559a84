// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIContent, GUIUtility, TextEditor,
// Event, TextAnchor) and its text measuring (TextGenerator, TextGenerationSettings). Controls keep
// their state; nothing is drawn and no IMGUI control is ever clicked.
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
        private readonly string text;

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

        public static Event current
        {
            get { return blank; }
        }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }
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

        /// <summary>Runs the window's contents at once, as Unity does inside OnGUI, and keeps its place.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
        {
            func(id);
            return clientRect;
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        /// <summary>The text is returned unchanged: nothing types into IMGUI fields here.</summary>
        public static string TextField(Rect position, string text)
        {
            return text;
        }

        /// <summary>Never pressed: no IMGUI control is clicked here.</summary>
        public static bool Button(Rect position, string text)
        {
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
