/*
 * ItemSelected and Upgrade are aliases of Module, so all three equal zero.
 */
namespace RENRELOR
{
    public enum NotificationType
    {
        Module,
        Crew,
        Tasks,
        Actions,
        ItemSelected = Module,
        Upgrade = Module
    }
}
