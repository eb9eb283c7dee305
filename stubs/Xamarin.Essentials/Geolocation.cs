// Stands in for Xamarin.Essentials' Geolocation and GeolocationRequest. This machine has no GPS: the stand-in's
// position is read from ESSENTIALS_LATITUDE and ESSENTIALS_LONGITUDE (invariant decimals), 0,0 when they are not set.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Medium
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        static double Read(string name)
        {
            var text = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(text) ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
        }

        static Location Current()
        {
            return new Location(Read("ESSENTIALS_LATITUDE"), Read("ESSENTIALS_LONGITUDE")) { Timestamp = DateTimeOffset.UtcNow };
        }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Current());
        }

        /// <summary>
        /// The request's accuracy and timeout are ignored here, unlike Xamarin.Essentials, which
        /// uses them when asking the device for a position.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            return Task.FromResult(Current());
        }
    }
}
