// Stands in for Xamarin.Essentials' Connectivity: this machine's network: Internet when a network interface other than
// loopback is up, Local when only loopback is, else None.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Local,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown).ToList();
                if (up.Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                {
                    return NetworkAccess.Internet;
                }
                return up.Count > 0 ? NetworkAccess.Local : NetworkAccess.None;
            }
        }
    }
}
