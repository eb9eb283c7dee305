// Stands in for Xamarin.Essentials' VersionTracking: the version of the program running on this machine.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version?.ToString(); }
        }
    }
}
