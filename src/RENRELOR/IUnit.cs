/*
 * Core vehicle contract that both IUnitHangar and IUnitBattle extend. It exposes identity,
 * faction, experience, three Settings sets, installed consumables, upgrades and a way to apply
 * crew parameters.
 */
using UnityEngine;

namespace RENRELOR
{
    public interface IUnit
    {
        string Name { get; }

        int ID { get; }

        string Picture { get; }

        int Level { get; }

        TankOwner Bloc { get; set; }

        HangarVehicle HangarVehicle { get; }

        bool IsDestroyed { get; set; }

        bool IsActive { get; set; }

        int Expa { get; }

        float ExpaFactor { get; set; }

        ModuleType WaitingModuleType { get; }

        UnitClass UnitClass { get; }

        /// <summary>
        /// Settings, BaseSettings and UnconsumabledSettings are three separate values. Which
        /// modifiers each one holds is up to the implementing class.
        /// </summary>
        Settings Settings { get; }

        Settings BaseSettings { get; }

        Settings UnconsumabledSettings { get; }

        Consumables InstalledConsumables { get; }

        VehicleUpgrades Upgrades { get; }

        Sprite Sprite { get; }

        /// <summary>
        /// Takes a change in experience, not a new total, because Expa itself is read-only.
        /// </summary>
        void ChangeExpa(int delta);

        /// <summary>
        /// current defaults to false, so callers get the non-current damage Clamper unless they ask
        /// for the current one.
        /// </summary>
        Clamper GetDamageByShell(IConsumable consumable, bool current = false);

        void ApplyCrewParameters();
    }
}
