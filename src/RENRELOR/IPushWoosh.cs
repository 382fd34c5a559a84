/*
 * The push-notification service (StaticType.PushWoosh).
 */
namespace RENRELOR
{
    public interface IPushWoosh : IStatic
    {
    }
}
