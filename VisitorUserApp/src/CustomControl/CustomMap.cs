using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// Map whose platform renderer draws its pins with the app's own marker icons.
    /// </summary>
    public class CustomMap : Map
    {
        public List<CustomPin> CustomPins { get; set; }
    }
}
