/*
 * IStatic participant exposing the current server's full name, short name and URL.
 */
namespace RENRELOR
{
    public interface IServerList : IStatic, ISender, ISubscriber
    {
         string ServerName{ get; }

         string ShortServerName { get; }

         string ServerURL { get; }
    }
}
