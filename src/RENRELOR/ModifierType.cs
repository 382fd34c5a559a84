/*
 * How a modifier combines values. Sum is zero, so it is the default.
 */
namespace RENRELOR
{
    public enum ModifierType
    {
        Sum,
        Multiply,
        Replace
    }
}
