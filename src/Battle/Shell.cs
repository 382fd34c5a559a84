/*
 * One shot of a gun. It flies at once along its line up to its range (the shell item's maxDistance)
 * and stops at the first collider it meets that is not its shooter's; a hit on a tank gives that tank
 * the shot's damage, times the factor of the critical zone it struck, unless the tank is the
 * shooter's teammate and the battle has no friendly fire. The shooter is credited with the damage.
 */
using RENRELOR;
using UnityEngine;

public class Shell
{
    private const float DefaultMaxDistance = 1500f;

    private readonly VehicleController owner;
    private readonly int consumableId;
    private readonly int damage;
    private readonly GunShellInfo.ShellType type;
    private readonly float maxDistance;

    public Shell(VehicleController owner, int consumableId, int damage, ShellItem item)
    {
        this.owner = owner;
        this.consumableId = consumableId;
        this.damage = damage;
        type = item != null ? item.type : GunShellInfo.ShellType.Usual;
        maxDistance = item != null && item.maxDistance > 0f ? item.maxDistance : DefaultMaxDistance;
    }

    public int Damage
    {
        get { return damage; }
    }

    /// <summary>What the shot struck, if Fly hit anything.</summary>
    public RaycastHit Hit { get; private set; }

    /// <summary>The tank the shot struck; null for the ground, a wall or nothing.</summary>
    public IUnitBehaviour Target { get; private set; }

    /// <summary>Flies from the origin along the direction; true when it struck a collider.</summary>
    public bool Fly(Vector3 origin, Vector3 direction)
    {
        Vector3 start = origin;
        float range = maxDistance;
        RaycastHit hit;
        while (Physics.Raycast(start, direction, out hit, range, owner.HitMask))
        {
            IUnitBehaviour unit = UnitOf(hit.collider);
            if (!ReferenceEquals(unit, owner))
            {
                Hit = hit;
                Target = unit;
                return true;
            }
            // The shooter's own collider: go on from just inside it, where it no longer stops the ray.
            float step = hit.distance + 0.01f;
            start = start + direction.normalized * step;
            range -= step;
        }
        return false;
    }

    /// <summary>Deals the shot's damage to the tank it struck.</summary>
    public void Explode()
    {
        if (Target == null || !Target.IsAvailable)
        {
            return;
        }
        if (Target.Team == owner.Team && !StaticContainer.BattleController.FriendlyFire)
        {
            return;
        }
        int dealt = Target.CalcDamage(damage, Hit.collider);
        bool crit = dealt > damage;
        int armor = Target.HPSystem.Armor;
        IUnitBehaviour target = Target;
        owner.GiveDamage(target.OwnerID, Mathf.Min(dealt, armor), consumableId);
        target.ChangeHitPoints(owner.OwnerID, dealt, Hit.point, type, crit);
    }

    private static IUnitBehaviour UnitOf(Collider collider)
    {
        ICollidersContainer container = StaticType.CollidersContainer.Instance<ICollidersContainer>();
        ICollider found = container != null ? container.GetCollider(collider) : null;
        if (found != null)
        {
            return found.Unit;
        }
        for (Transform t = collider.transform; t != null; t = t.parent)
        {
            IUnitBehaviour unit = t.GetComponent<IUnitBehaviour>();
            if (unit != null)
            {
                return unit;
            }
        }
        return null;
    }
}
