using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions.Core;

namespace VisitorUserApp.Services.Core
{
    /// <summary>
    /// Answers from real checks: a network interface that is up, and a TCP connection to the API
    /// host. The parameterless check uses the host and port of IAppConfig.ApiBaseUrl, which is
    /// where the requests go (ApiPort is not part of the request address).
    /// </summary>
    public class ConnectivityCheckService : IConnectivityCheckService
    {
        private static readonly TimeSpan _connectTimeout = TimeSpan.FromSeconds(5);

        private readonly IAppConfig _appConfig;

        public ConnectivityCheckService(IAppConfig appConfig)
        {
            _appConfig = appConfig;
        }

        public Task<bool> IsInternetAvailableAsync()
        {
            return Task.FromResult(NetworkInterface.GetIsNetworkAvailable());
        }

        public async Task<bool> IsHttpsRemoteReachableAsync(string url, int port = 9809)
        {
            try
            {
                using (var timeout = new CancellationTokenSource(_connectTimeout))
                using (var client = new TcpClient())
                {
                    await client.ConnectAsync(url, port, timeout.Token);
                    return client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> IsHttpsRemoteReachableAsync()
        {
            var uri = new Uri(_appConfig.ApiBaseUrl);
            return await IsHttpsRemoteReachableAsync(uri.Host, uri.Port);
        }
    }
}
