// Stands in for Plugin.Connectivity (namespace Plugin.Connectivity, package Xam.Plugin.Connectivity): two pages import
// the namespace and use nothing from it.
namespace Plugin.Connectivity
{
    internal static class NamespaceHolder
    {
    }
}
