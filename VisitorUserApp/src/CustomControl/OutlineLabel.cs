using Xamarin.Forms;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// Label drawn with an outline around its glyphs.
    /// </summary>
    public class OutlineLabel : Label
    {
    }
}
