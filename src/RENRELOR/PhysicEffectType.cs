/*
 * Physics effect kinds, with None as the zero default value.
 */
namespace RENRELOR
{
    public enum PhysicEffectType
{
    None, 
    Shot, 
    Hit, 
    Acceleration, 
    Steering
}
}
