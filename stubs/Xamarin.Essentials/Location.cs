// Stands in for Xamarin.Essentials' Location and DistanceUnits: a point on the earth, with the great-circle
// (haversine) distance between two points.
using System;

namespace Xamarin.Essentials
{
    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public class Location
    {
        const double EarthRadiusKilometers = 6371.0;
        const double KilometersPerMile = 1.609344;

        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public double? Accuracy { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            return CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);
        }

        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            var dLat = ToRadians(latitudeEnd - latitudeStart);
            var dLon = ToRadians(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var kilometers = EarthRadiusKilometers * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? kilometers / KilometersPerMile : kilometers;
        }

        static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public override string ToString()
        {
            return $"Latitude: {Latitude}, Longitude: {Longitude}";
        }
    }

    public static class LocationExtensions
    {
        public static double CalculateDistance(this Location locationStart, Location locationEnd, DistanceUnits units)
        {
            return Location.CalculateDistance(locationStart, locationEnd, units);
        }
    }
}
