/*
 * Map kinds, with None at zero as the default value.
 */
namespace RENRELOR
{
    public enum MapType
    {
        None,
        Loader,
        Hangar,
        Battle,
        Tutorial
    }
}
