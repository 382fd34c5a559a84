// Stand-in for Unity's ShadowQuality and EventType enums (the members the game names, with Unity's values).
using System;

namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2,
    }

    public enum EventType
    {
        KeyDown = 4,
        Used = 12,
        [Obsolete("Use KeyDown")]
        keyDown = 4,
        [Obsolete("Use Used")]
        used = 12,
    }
}
