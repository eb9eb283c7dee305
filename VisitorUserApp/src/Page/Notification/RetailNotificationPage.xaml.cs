/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it adds no logic.
 */
using VisitorUserApp.Page.Notification;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Notification
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RetailNotificationPage : Xamarin.Forms.ContentPage
	{
		public RetailNotificationPage()
		{
			// Builds the controls declared in XAML; without this call the page stays empty.
			InitializeComponent();
		}
	}
}
