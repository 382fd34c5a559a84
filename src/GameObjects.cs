/*
 * Parts of a unit and of the game's data that the code only names: the hangar model of a vehicle,
 * its body kit, a sticker kit on a model, a unit's battle result, a vehicle group number, a social
 * price, and an after-respawn bonus item.
 */
using UnityEngine;

public class HangarVehicle : MonoBehaviour
{
}

public class BodykitController : MonoBehaviour
{
}

public class StickerKit : MonoBehaviour
{
}

public class UnitBattleResult
{
}

public class SocialPrice
{
}

public class BonusItem
{
    public enum BonusType
    {
    }
}

/// <summary>A vehicle group (its tier) as a number.</summary>
public struct VehicleGroup
{
    private readonly int value;

    private VehicleGroup(int value)
    {
        this.value = value;
    }

    public static explicit operator VehicleGroup(int value)
    {
        return new VehicleGroup(value);
    }

    public static implicit operator int(VehicleGroup group)
    {
        return group.value;
    }
}
