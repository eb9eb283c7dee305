// Stands in for Xamarin.Essentials' Geocoding and Placemark. No geocoding service is on this machine, so an address
// is found for no position: the answer is an empty list, as the real one gives when nothing is found.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Placemark
    {
        public string SubLocality { get; set; }

        public string Locality { get; set; }
    }

    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            return Task.FromResult(Enumerable.Empty<Placemark>());
        }
    }
}
