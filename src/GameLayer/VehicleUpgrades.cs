/*
 * The player's state of one vehicle, kept in ProfileInfo.vehicleUpgrades: its status, the level of
 * each module, the module being upgraded and when it is ready, the camouflages and decals bought
 * for it (each with the time it runs out) and the ones installed.
 */
using System.Collections.Generic;
using RENRELOR;

public class VehicleUpgrades
{
    public Status Status = Status.Bought;

    public Dictionary<ModuleType, int> ModuleLevels = new Dictionary<ModuleType, int>();

    public ModuleType awaitedModule = ModuleType.None;

    /// <summary>
    /// Unix time (seconds) at which the awaited module is ready.
    /// </summary>
    public double moduleReadyTime;

    public List<PurchasedPattern> OwnedCamouflages = new List<PurchasedPattern>();

    public List<PurchasedDecal> OwnedDecals = new List<PurchasedDecal>();

    /// <summary>
    /// The installed decal and camouflage; -1 when none is installed.
    /// </summary>
    public int DecalId = -1;

    public int CamouflageId = -1;
}

/// <summary>
/// A camouflage bought for a vehicle; it runs out at Deathtime (unix time, seconds).
/// </summary>
public class PurchasedPattern
{
    public int id;

    public double Deathtime;
}

/// <summary>
/// A decal bought for a vehicle; it runs out at Deathtime (unix time, seconds).
/// </summary>
public class PurchasedDecal
{
    public int id;

    public double Deathtime;
}
