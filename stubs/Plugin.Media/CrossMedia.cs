// Stands in for Plugin.Media's CrossMedia (package Xam.Plugin.Media): the one media service of the app.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }
}
