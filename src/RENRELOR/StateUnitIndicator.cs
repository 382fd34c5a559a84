/*
 * Indicator states, with None as the zero default.
 */
namespace RENRELOR
{
    public enum StateUnitIndicator
{
    None, 
    UnitDestroy, 
    UnitSendMessageForChat
}
}
