// Stand-in for uLobby (uLink's lobby library): the game names the namespace only in a using directive
// (Achievements.cs), so it needs one type to exist and nothing more.
namespace uLobby
{
    internal static class NamespaceMarker
    {
    }
}
