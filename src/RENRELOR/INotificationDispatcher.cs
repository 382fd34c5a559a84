/*
 * The service that shows notifications (StaticType.NotificationDispatcher).
 */
namespace RENRELOR
{
    public interface INotificationDispatcher : IStatic
    {
    }
}
