/// <summary>
/// Empty class with no members, state or behaviour.
/// </summary>
public class PlatformCommon
{
}
