// Stands in for Xamarin.Essentials' Location: a point on the earth.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only latitude, longitude and timestamp; Essentials' Location also has altitude, accuracy,
    /// speed and course.
    /// </summary>
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public override string ToString()
        {
            return $"Latitude: {Latitude}, Longitude: {Longitude}";
        }
    }
}
