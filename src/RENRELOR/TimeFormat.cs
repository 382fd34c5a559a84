/*
 * Time display formats from Full down to Dayes. Full is the default.
 */
namespace RENRELOR
{
    public enum TimeFormat
{
    Full, 
    Seconds, 
    Minutes, 
    Hours, 
    Dayes
}
}
