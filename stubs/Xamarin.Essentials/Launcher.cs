// Stands in for Xamarin.Essentials' Launcher: prints the URI it would hand to another app (dialer, mail, ...).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[Launcher] would open {uri}");
            return Task.CompletedTask;
        }
    }
}
