// Stands in for the phone's Device.Info: a portrait phone screen of 1080 x 2340 pixels at a scale of 2.75.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    internal class HostDeviceInfo : DeviceInfo
    {
        public HostDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);

        public override double ScalingFactor => 2.75;
    }
}
