// Stands in for Xamarin.Plugin.Calendar (namespace Plugin.Calendar.Models): some files import the namespace and use
// nothing from it.
namespace Plugin.Calendar.Models
{
    internal static class NamespaceHolder
    {
    }
}
