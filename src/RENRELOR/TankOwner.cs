/*
 * Type of Bloc on units. Russia is zero and so the default.
 */
namespace RENRELOR
{
    public enum TankOwner
    {
        Russia,
        NATO,
        China
    }
}
