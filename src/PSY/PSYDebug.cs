/*
 * The UI framework's log, by source. Messages are format strings with {0}-style arguments; a message
 * whose arguments do not fit its format is logged as written with the arguments appended.
 */
using UnityEngine;

public static class PSYDebug
{
    public enum Source
    {
        Temp,
        ARGUEInput,
        Model
    }

    public static void Log(Source source, string message, params object[] args)
    {
        Debug.Log("[" + source + "] " + Format(message, args));
    }

    public static void Log(Source source, Object context, string message, params object[] args)
    {
        Debug.Log("[" + source + "] " + Format(message, args), context);
    }

    public static void Error(Source source, string message, params object[] args)
    {
        Debug.LogError("[" + source + "] " + Format(message, args));
    }

    private static string Format(string message, object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return message;
        }
        try
        {
            return string.Format(message, args);
        }
        catch (System.FormatException)
        {
            return message + " " + string.Join(", ", args);
        }
    }
}
