/*
 * A resource dictionary whose entries are defined in its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class RalreRenTheme : ResourceDictionary
  {
    public RalreRenTheme()
    {
      // Fills this dictionary with the resources declared in the XAML.
      InitializeComponent();
    }
  }
}
