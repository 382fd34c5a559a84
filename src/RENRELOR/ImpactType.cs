/*
 * Kinds of impact. Permanent is zero, so it is the default value.
 */
namespace RENRELOR
{
    public enum ImpactType
    {
        Permanent,
        Timer,
        Periodic,
        BuffDestroyer,
        Immedate
    }
}
