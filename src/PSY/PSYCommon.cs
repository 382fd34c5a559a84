/*
 * Constants the PSY UI shares: the resolution its layouts are authored for.
 */
using UnityEngine;

public static class PSYCommon
{
    public static Vector2 DeveloperResolution
    {
        get { return new Vector2(1920f, 1080f); }
    }
}
