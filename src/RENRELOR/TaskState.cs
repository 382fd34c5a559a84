/*
 * Task progress states, with None as the zero default.
 */
namespace RENRELOR
{
    public enum TaskState
{
    None, 
    Begin, 
    End
}
}
