// Stand-in for Fabric (crash reporting SDK): the game names the namespace only in a using directive
// (IUIBankItem.cs), so it needs one type to exist and nothing more.
namespace Fabric
{
    internal static class NamespaceMarker
    {
    }
}
