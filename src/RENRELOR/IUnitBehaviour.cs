/*
 * In-battle unit contract that ties a unit's scene objects, team and ownership, weapon and aiming
 * parts, buff lists and health system to messaging as both sender and subscriber. Damage goes
 * through three methods with different inputs: GiveDamage by victim id, CalcDamage from a
 * Collider, and ChangeHitPoints with an attacker id, hit point and shell type.
 */
using System.Collections.Generic;
using UnityEngine;
using RENRELOR.UI;

namespace RENRELOR
{
    public interface IUnitBehaviour : ISender, ISubscriber
    {
        string Name { get; }

        bool IsDetected { get; set; }

        bool IsBot { get; }

        bool IsMine { get; }

        /// <summary>
        /// HitMask and EnemyLayerMask are plain ints while CheckObstacleMask is a LayerMask. Unity
        /// converts LayerMask implicitly to and from int, so they can be mixed.
        /// </summary>
        int HitMask { get; }

        int OwnerID { get; }

        int Team { get; }

        Bounds BodyMeshBounds { get; }

        LayerMask CheckObstacleMask { get; }

        Transform Transform { get; }

        Vector3 CorrectVelocity { get; }

        Vector3 Velocity { get; }

        GameObject GameObject { get; }

        Transform CameraPoint { get; }

        IUnitIndicator Indicator { get; }

        IUnitBattle UnitBattle { get; }

        IUnitWeapon Weapon { get; }

        IAimingBehaviour AimingBehaviour { get; }

        ISight Aimer { get; }

        TankData Data { get; }

        List<Buff> ActiveBuffs { get; }

        List<Buff> ActiveDebuffs { get; }

        /// <summary>
        /// Blocked entries are stored as Setting values, not as Buff objects like the active lists.
        /// </summary>
        List<Setting> BlockedBuffs { get; }

        List<Setting> BlockedDebuffs { get; }

        Settings Settings { get; }

        int EnemyLayerMask { get; }

        ITurretController TurretController { get; }

        AimPointInfo AimPoint { get; }

        bool IsAvailable { get; }

        PlayerStat Statistics { get; }

        IHPSystem HPSystem { get; }

        Consumables InstalledBattleConsumables { get; }

        /// <summary>
        /// force defaults to false.
        /// </summary>
        void InitComponents(bool force = false);

        void GiveDamage(int victimId, float damage, int consumableId);

        /// <summary>
        /// Returns an int damage worked out from the incoming int damage and the Collider that was
        /// hit.
        /// </summary>
        int CalcDamage(int damage, Collider collider);

        /// <summary>
        /// crit defaults to false, so callers must pass true to flag a critical hit.
        /// </summary>
        void ChangeHitPoints(int attackerID, int delta, Vector3 hitPoint, GunShellInfo.ShellType shellType, bool crit = false);

        /// <summary>
        /// The params array lets callers pass any number of extra values, including none.
        /// </summary>
        void SendMessageToFX(Message message, params object[] parameters);

        /// <summary>
        /// byMe defaults to false.
        /// </summary>
        void SetMarkedStatus(bool marked, bool byMe = false);
    }
}
