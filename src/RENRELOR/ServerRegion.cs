/*
 * Server regions. Debug is zero and so the default value.
 */
namespace RENRELOR
{
    public enum ServerRegion
    {
        Debug,
        USA,
        Asia,
        Europe,
        Russia
    }
}
