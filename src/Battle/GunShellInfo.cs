/*
 * The kind of what hits a vehicle: a shell of its gun, or a buff that changes its hit points
 * (burning, heal). ShellItem keeps the kind of each shell; a hit passes it on to
 * IUnitBehaviour.ChangeHitPoints.
 */
public class GunShellInfo
{
    public enum ShellType
    {
        Usual,
        Buff
    }
}
