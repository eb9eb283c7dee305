// Stands in for Plugin.Connectivity.Abstractions' IConnectivity (package Xam.Plugin.Connectivity).
using System.Threading.Tasks;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}
