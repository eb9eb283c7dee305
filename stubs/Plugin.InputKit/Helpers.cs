// Stands in for Plugin.InputKit (namespace Plugin.InputKit.Shared.Helpers): a page model imports the namespace and
// uses nothing from it.
namespace Plugin.InputKit.Shared.Helpers
{
    internal static class NamespaceHolder
    {
    }
}
