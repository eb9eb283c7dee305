// Stands in for Xamarin.Essentials' DeviceDisplay and DisplayInfo. This machine has no screen, so the main display
// is the platform stand-in's phone screen: 1080 pixels wide at density 3 (360 device-independent units).
namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double density)
        {
            Width = width;
            Density = density;
        }

        public double Width { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get { return new DisplayInfo(1080, 3); }
        }
    }
}
