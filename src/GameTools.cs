/*
 * Small helpers of the game: a debug log with format arguments (DT), float comparison with a
 * tolerance (HelpTools), seconds since the Unix epoch (Utilities), time as text (TELMERIOTools),
 * the screen as a picture (MiscTools: nothing is drawn here, so there is no picture), the
 * platform's leaderboard and achievement ids (AchievementsIds: none are set up here), and the clans'
 * web page (ClansManager: there is no such page here).
 */
using System;
using UnityEngine;

public static class DT
{
    public static void Log(string format, params object[] args)
    {
        Debug.Log(args.Length == 0 ? format : string.Format(format, args));
    }

    public static void LogError(string format, params object[] args)
    {
        Debug.LogError(args.Length == 0 ? format : string.Format(format, args));
    }
}

public static class HelpTools
{
    public static bool Approximately(float a, float b, float tolerance = 0.0001f)
    {
        return Math.Abs(a - b) <= tolerance;
    }
}

public static class Utilities
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Whole seconds from the Unix epoch to the given UTC time.</summary>
    public static int TotalSeconds(DateTime time)
    {
        return (int)(time - Epoch).TotalSeconds;
    }
}

public static class TELMERIOTools
{
    public static string GetTimeString(int seconds)
    {
        return PSYTools.GetTimeString(seconds);
    }
}

public static class MiscTools
{
    /// <summary>Nothing is drawn, so there is no screenshot.</summary>
    public static Texture2D GetScreenshot()
    {
        return null;
    }
}

public static class AchievementsIds
{
    /// <summary>An achievement of the web platforms.</summary>
    public class Id
    {
    }

    /// <summary>No platform leaderboard is set up.</summary>
    public static string GetLeaderboardId()
    {
        return string.Empty;
    }
}

public class ClansManager
{
    private static readonly ClansManager instance = new ClansManager();

    public static ClansManager Instance
    {
        get { return instance; }
    }

    /// <summary>There is no clans web page to open.</summary>
    public void OpenClansWebPage()
    {
        Debug.Log("[ClansManager] no clans web page");
    }
}
