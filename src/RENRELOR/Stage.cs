/*
 * None comes last at three, so the default value is WaitForResponse.
 */
namespace RENRELOR
{
    public enum Stage
{
    WaitForResponse, 
    OpenRoom, 
    Battle,
    None
}
}
