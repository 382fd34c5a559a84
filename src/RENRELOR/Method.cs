/*
 * Names Awake or Start, or None at zero.
 */
namespace RENRELOR
{
    public enum Method
    {
        None,
        Awake,
        Start
    }
}
