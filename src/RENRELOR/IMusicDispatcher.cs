/*
 * The service that plays the music of each map (StaticType.MusicDispatcher).
 */
namespace RENRELOR
{
    public interface IMusicDispatcher : IStatic
    {
    }
}
