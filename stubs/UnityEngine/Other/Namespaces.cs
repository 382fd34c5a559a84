// Stand-in for Unity namespaces the game names only in using directives: UnityEngine.AI and
// UnityEngine.Purchasing.Security. Each needs one type to exist.
namespace UnityEngine.AI
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Purchasing.Security
{
    internal static class NamespaceMarker
    {
    }
}
