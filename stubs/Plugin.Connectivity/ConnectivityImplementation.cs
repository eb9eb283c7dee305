// Stands in for Plugin.Connectivity's implementation (package Xam.Plugin.Connectivity): IsConnected when a network
// interface of this machine is up (loopback counts: the API stand-in runs on it); IsRemoteReachable opens a real TCP
// connection to the host and port given, within the time given. A host given as a URL is reduced to its host name.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    internal class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Any(n => n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown);
            }
        }

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            Uri uri;
            if (Uri.TryCreate(host, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host))
            {
                host = uri.Host;
            }
            using (var client = new TcpClient())
            using (var cts = new CancellationTokenSource(msTimeout))
            {
                try
                {
                    await client.ConnectAsync(host, port, cts.Token);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
