/*
 * The service that passes data requests to the local or server data transfers (StaticType.DataHandler).
 */
namespace RENRELOR
{
    public interface IDataHandler : IStatic
    {
    }
}
