/*
 * Two states: None at zero, or Full.
 */
namespace RENRELOR
{
    public enum SlomoState
{
    None, 
    Full
}
}
