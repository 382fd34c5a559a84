/*
 * IStatic participant exposing the last active Platform.
 */
namespace RENRELOR
{
	public interface IPlatformsFactory : IStatic, ISender, ISubscriber
	{
		Platform GetLastPlatformActive{ get;}
	}
}
