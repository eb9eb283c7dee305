/*
 * Holds two Xamarin.Forms colors, one for a title and one for a location text.
 */
using Xamarin.Forms;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.Resources.Language;

namespace VisitorUserApp.ViewModel.Menu
{
    public class TextProperty
    {
        public Color TitleColor
        {
            get;
            set;
        }
        public Color LocationColor
        {
            get;
            set;
        }
    }
}
