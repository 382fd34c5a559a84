namespace RENRELOR
{
    public enum NotificationType
    {
        Module,
        Crew,
        Tasks,
        Actions,
        ItemSelected,
        Upgrade = Module
    }
}
