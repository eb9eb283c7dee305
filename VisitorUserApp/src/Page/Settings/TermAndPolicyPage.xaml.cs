/*
 * Code-behind for a compiled XAML content page that only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Settings {
	[XamlCompilation( XamlCompilationOptions.Compile )]
	public partial class TermAndPolicyPage : ContentPage {
		public TermAndPolicyPage () {
			// Builds the controls declared in this page's XAML markup.
			InitializeComponent ();
		}
	}
}
