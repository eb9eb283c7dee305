// Stands in for Plugin.Connectivity's CrossConnectivity (package Xam.Plugin.Connectivity): the one connectivity
// service of this machine.
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }
}
