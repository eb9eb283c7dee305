using Xamarin.Forms;

namespace VisitorUserApp.Effects
{
    /// <summary>
    /// Tints every visible pixel of an image with TintColor, keeping the image's transparency.
    /// </summary>
    public class TintImage : RoutingEffect
    {
        public Color TintColor { get; set; }

        public TintImage() : base("Sample.TintImageEffect")
        {
        }
    }
}
