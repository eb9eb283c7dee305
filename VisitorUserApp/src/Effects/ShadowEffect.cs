using Xamarin.Forms;

namespace VisitorUserApp.Effects
{
    /// <summary>
    /// Draws a shadow behind a label's text: Radius blurs it, DistanceX and DistanceY offset it.
    /// </summary>
    public class ShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }
        public Color Color { get; set; }

        public ShadowEffect() : base("Sample.ShadowEffect")
        {
        }
    }
}
