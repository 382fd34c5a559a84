/*
 * The face of the PSY UI that windows and services call: raise an event (now or after some seconds
 * of the game clock), hide or look up a shown window, move a window in the drawing order, localize a
 * key, and read the screen scale. Debug values are shown as "key: value" lines on the manager's
 * debug label.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PSYGUI
{
    private static RENRELOR.ILocalization localizer;
    private static readonly SortedDictionary<string, string> debugValues = new SortedDictionary<string, string>();
    private static PSYResolutionParams resolution;

    /// <summary>How much larger than the design resolution the canvas is laid out (the PC scale).</summary>
    public static float ResolutionScale = 1f;

    public static PSYResolutionParams ResolutionParameters
    {
        get { return resolution ?? (resolution = new PSYResolutionParams(Screen.width, Screen.height, PSYCommon.DeveloperResolution)); }
        internal set { resolution = value; }
    }

    /// <summary>The design resolution at the current scale: the canvas's reference size.</summary>
    public static Vector2 ReferencedScaledResolution
    {
        get { return PSYCommon.DeveloperResolution * ResolutionScale; }
    }

    public static bool BlockingAnimationExists
    {
        get { return PSYView.BlockingAnimationExists; }
    }

    public static void Event(PSYEvent e, PSYParams param = null, float delay = 0f)
    {
        param = param ?? PSYParams.Empty;
        if (delay > 0f)
        {
            PSYManager.Schedule(delay, () => PSYManager.Dispatch(e, param));
        }
        else
        {
            PSYManager.Dispatch(e, param);
        }
    }

    public static void Hide(PSYWindow wnd)
    {
        if (PSYManager.Instance != null)
        {
            PSYManager.Instance.Hide(wnd);
        }
    }

    public static bool WindowExists(PSYWindow wnd)
    {
        return PSYManager.Instance != null && PSYManager.Instance.WindowExists(wnd);
    }

    /// <summary>The window's place among its siblings (0 when it is not shown).</summary>
    public static int GetWindowSiblingIndex(PSYWindow wnd)
    {
        PSYController window;
        return PSYManager.Instance != null && PSYManager.Instance.windowStack.TryGetValue(wnd, out window) ? window.transform.GetSiblingIndex() : 0;
    }

    public static void SetWindowSiblingIndex(PSYWindow wnd, int index)
    {
        PSYController window;
        if (PSYManager.Instance != null && PSYManager.Instance.windowStack.TryGetValue(wnd, out window))
        {
            window.transform.SetSiblingIndex(index);
        }
    }

    public static void SetLocalizer(RENRELOR.ILocalization value)
    {
        localizer = value;
    }

    /// <summary>The text for the key in the current language, or the key itself when there is none.</summary>
    public static string Localize(string key)
    {
        string value;
        return key != null && localizer != null && localizer.TryLocalize(key, out value) ? value : key;
    }

    /// <summary>The localized text with the value put in its {0}.</summary>
    public static string Localize(string key, object value)
    {
        string text = Localize(key);
        try
        {
            return string.Format(text, value);
        }
        catch (System.FormatException)
        {
            return text + " " + value;
        }
    }

    public static void Debug(string key, object value, bool log = false)
    {
        debugValues[key] = value == null ? "null" : value.ToString();
        if (log)
        {
            UnityEngine.Debug.Log(key + ": " + debugValues[key]);
        }
        ShowDebug();
    }

    public static void ClearDebug()
    {
        debugValues.Clear();
        ShowDebug();
    }

    private static void ShowDebug()
    {
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in debugValues)
        {
            lines.Add(pair.Key + ": " + pair.Value);
        }
        PSYManager.ShowDebug(string.Join("\n", lines));
    }
}
