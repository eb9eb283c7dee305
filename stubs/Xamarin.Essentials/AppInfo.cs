// Stands in for Xamarin.Essentials' AppInfo: the name of the program running on this machine.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string Name
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Name; }
        }
    }
}
