/*
 * Shows the image at a URL in a popup, switching the orientation service to FullUser while it is
 * visible and to portrait when it leaves.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using System;
using VisitorUserApp.Abstractions.PlatformSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace VisitorUserApp.Page.PopUp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImagePopupPage : PopupPage
	{
		public ImagePopupPage(string imageUrl)
		{
			InitializeComponent();
			// A string converts implicitly to an ImageSource, which is a URI source for absolute
			// non-file URIs and a file source otherwise.
			popImage.Source = imageUrl;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			DependencyService.Get<IOrientationService>().FullUser();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Portrait is set on every disappearance, whatever orientation was active before.
			DependencyService.Get<IOrientationService>().Portrait();
		}

		private async void ClosePopup(object sender, EventArgs e)
		{
			// PopAsync removes the topmost popup, which is this page only if nothing was pushed
			// above it.
			await PopupNavigation.Instance.PopAsync();
		}
	}
}
