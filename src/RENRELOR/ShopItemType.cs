/*
 * Bit flags that can be combined. All is 15, which is the four kinds OR'ed together.
 */
using System;

namespace RENRELOR
{
    [Flags]
    public enum ShopItemType
    {
        None = 0,
        Vehicle = 1,
        Module = 2,
        Pattern = 4,
        Decal = 8,
        All = 15
    }
}
