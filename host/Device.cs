// The device: turns the typed commands into taps, keys, sticks and text, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Device
    {
        public static PSYManager Manager { get { return UnityEngine.Object.FindObjectOfType<PSYManager>(); } }

        public static IEnumerable<KeyValuePair<PSYWindow, PSYController>> Windows()
        {
            PSYManager manager = Manager;
            if (manager == null)
            {
                return Enumerable.Empty<KeyValuePair<PSYWindow, PSYController>>();
            }
            return manager.windowStack.Where(w => w.Value != null && w.Value.gameObject.activeInHierarchy).ToList();
        }

        public static PSYController Window(string name)
        {
            foreach (var w in Windows())
            {
                if (string.Equals(w.Key.ToString(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return w.Value;
                }
            }
            return null;
        }

        // Finds an object in a window by name ("name" or "name#n" for the n-th match, or a path with '/').
        public static GameObject Find(PSYController window, string target)
        {
            if (target.Contains('/'))
            {
                Transform t = window.transform.Find(target);
                return t != null ? t.gameObject : null;
            }
            int nth = 0;
            int hash = target.LastIndexOf('#');
            if (hash > 0)
            {
                nth = int.Parse(target.Substring(hash + 1), CultureInfo.InvariantCulture);
                target = target.Substring(0, hash);
            }
            var matches = window.GetComponentsInChildren<Transform>(true)
                .Where(t => t.gameObject.activeInHierarchy && string.Equals(t.name, target, StringComparison.OrdinalIgnoreCase))
                .ToList();
            return nth < matches.Count ? matches[nth].gameObject : null;
        }

        public static string Tap(string windowName, string target)
        {
            PSYController window = Window(windowName);
            if (window == null)
            {
                return "no window " + windowName + "\n";
            }
            GameObject go = target.Length == 0 ? window.gameObject : Find(window, target);
            if (go == null)
            {
                return "no " + target + " in " + windowName + "\n";
            }
            try
            {
                PointerInput.Click(go, Vector2.zero);
            }
            catch (Exception e)
            {
                // As Unity's event system does, a handler's exception is logged and the device goes on.
                Debug.LogError(e.ToString());
            }
            // A tap on an input field focuses it (and ends the edit of the one focused before).
            InputField tapped = go.GetComponent<InputField>();
            if (tapped != null)
            {
                foreach (InputField other in UnityEngine.Object.FindObjectsOfType<InputField>())
                {
                    if (other != tapped)
                    {
                        other.DeactivateInputField();
                    }
                }
                tapped.ActivateInputField();
            }
            return "";
        }

        // Types into the focused input field (or the first one shown) and ends the edit; a disabled field is left alone.
        public static string Type(string text)
        {
            InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused)
                ?? Windows().SelectMany(w => w.Value.GetComponentsInChildren<InputField>()).FirstOrDefault();
            if (field == null)
            {
                return "no input field\n";
            }
            if (!field.interactable || !field.enabled)
            {
                // As a phone does, a shut field takes no typing.
                return "the input field " + field.name + " is disabled\n";
            }
            field.text = text;
            field.DeactivateInputField();
            return "";
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var w in Windows())
            {
                sb.Append("== ").Append(w.Key).Append(" (").Append(w.Value.GetType().Name).Append(")\n");
                foreach (PSYView view in w.Value.GetComponentsInChildren<PSYView>())
                {
                    if (view.transform == w.Value.transform)
                    {
                        continue;
                    }
                    sb.Append("  [").Append(view.name).Append(view.index != 0 ? "#" + view.index : "")
                      .Append(view.isEnabled ? "" : " disabled").Append(view.isSelected ? " selected" : "").Append("]\n");
                }
                foreach (PSYWidget widget in w.Value.GetComponentsInChildren<PSYWidget>())
                {
                    string text = widget.text;
                    if (!string.IsNullOrEmpty(text))
                    {
                        sb.Append("  ").Append(widget.name).Append(": ").Append(text.Replace("\n", " / ")).Append('\n');
                    }
                }
                // Plain Texts (the battle timer, the score) that no widget on their object already printed.
                foreach (Text label in w.Value.GetComponentsInChildren<Text>())
                {
                    if (label.GetComponent<PSYWidget>() == null && !string.IsNullOrEmpty(label.text))
                    {
                        sb.Append("  ").Append(label.name).Append(": ").Append(label.text.Replace("\n", " / ")).Append('\n');
                    }
                }
            }
            return sb.Length == 0 ? "(no windows)\n" : sb.ToString();
        }
    }
}
