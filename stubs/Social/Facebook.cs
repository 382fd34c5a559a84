// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the game names the namespace only in a using directive
// (Crew.cs), so it needs one type to exist and nothing more.
namespace Facebook.Unity
{
    internal static class NamespaceMarker
    {
    }
}
