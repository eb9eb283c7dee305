// Stands in for Xamarin.Essentials' Map and MapLaunchOptions: prints the place the maps app would open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NavigationMode
    {
        Default
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Console.WriteLine($"[Map] would open {location.Latitude},{location.Longitude} \"{options.Name}\" (navigation: {options.NavigationMode})");
            return Task.CompletedTask;
        }
    }
}
