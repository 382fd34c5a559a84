/*
 * Inactive is zero and therefore the default, while None comes last at four.
 */
namespace RENRELOR
{
    public enum NotificationState
    {
        Inactive,
        Warning,
        InProgress,
        Default,
        None
    }
}
