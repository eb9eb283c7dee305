/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectProductVoucherPage : ContentPage
	{
		public SelectProductVoucherPage ()
		{
			// Builds the XAML-defined content before any named control can be used.
			InitializeComponent();
			
		}
	}
}
