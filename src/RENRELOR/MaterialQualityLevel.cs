/*
 * Material quality presets. MobileDefault is zero, so unset values use it.
 */
namespace RENRELOR
{
    public enum MaterialQualityLevel
{
    MobileDefault, 
    MobileMax, 
    StanaloneMax
}
}
