/*
 * A vehicle's module upgrades as the data describes them: for each module, the gain of its primary
 * and secondary parameter at each level. TankModules says which parameters each module changes.
 */
using System.Collections.Generic;

public class VehicleInfo
{
    public class ModuleUpgrade
    {
        public float primaryGain;
        public float secondaryGain;
    }

    public List<ModuleUpgrade> reloaderUpgrades = new List<ModuleUpgrade>();
    public List<ModuleUpgrade> cannonUpgrades = new List<ModuleUpgrade>();
    public List<ModuleUpgrade> engineUpgrades = new List<ModuleUpgrade>();
    public List<ModuleUpgrade> armorUpgrades = new List<ModuleUpgrade>();
    public List<ModuleUpgrade> tracksUpgrades = new List<ModuleUpgrade>();
}

public class TankModuleInfos
{
    public class Module
    {
        public VehicleParameter primaryParameter;
        public VehicleParameter secondaryParameter;
    }
}

/// <summary>The parameters each kind of module changes.</summary>
public static class TankModules
{
    public static TankModuleInfos.Module reloader = new TankModuleInfos.Module { primaryParameter = VehicleParameter.RPM };
    public static TankModuleInfos.Module cannon = new TankModuleInfos.Module { primaryParameter = VehicleParameter.Damage };
    public static TankModuleInfos.Module engine = new TankModuleInfos.Module { primaryParameter = VehicleParameter.MovingSpeed };
    public static TankModuleInfos.Module armor = new TankModuleInfos.Module { primaryParameter = VehicleParameter.Armor, secondaryParameter = VehicleParameter.HP };
    public static TankModuleInfos.Module tracks = new TankModuleInfos.Module { primaryParameter = VehicleParameter.TurnSpeed };
}
