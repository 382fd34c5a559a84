/*
 * The analytics service (StaticType.Analytics).
 */
namespace RENRELOR
{
    public interface IAnalytics : IStatic
    {
    }
}
