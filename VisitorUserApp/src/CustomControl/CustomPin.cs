using Xamarin.Forms.Maps;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// Pin kept in CustomMap.CustomPins.
    /// </summary>
    public class CustomPin : Pin
    {
    }
}
