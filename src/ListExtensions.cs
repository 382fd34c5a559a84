/*
 * A random pick from a list, for code outside the game's namespace (ShellItem's shot sounds).
 */
using System.Collections.Generic;

public static class ListExtensions
{
    public static T GetRandomItem<T>(this List<T> list)
    {
        return list == null || list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }
}
