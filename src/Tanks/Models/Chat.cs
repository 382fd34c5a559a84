/*
 * ChatRoom repeats ChatTab's first five names and values without Private. WeeklyAwardsArea lists
 * four award areas.
 */
using UnityEngine;
namespace Tanks.Models
{
    public enum ChatRoom
    {
        Unspecified,
        Country,
        Region,
        City,
        Clan
    }

    public enum WeeklyAwardsArea
    {
        World,
        Country,
        Region,
        Clans
    }
}
