/*
 * Shows a won prize's image and name in a popup, and when its button is tapped, sends an
 * "OpenVoucherPage" message and closes itself, with a flag blocking repeated taps.
 */
using System;
using VisitorUserApp.DTO.LuckyDraw;
using VisitorUserApp.PageModel.LuckyDraw;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.PlatformConfiguration;

namespace VisitorUserApp.Page.PopUp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LuckyDrawResultPopupPage : PopupPage
	{
        public LuckyDrawMainPageModel _pm;
        bool PressEnabled
        {
            get => pressEnabled;
            set
            {
                // Change notification fires only when the value really changes.
                if (pressEnabled == value)
                    return;

                pressEnabled = value;
                OnPropertyChanged(nameof(PressEnabled));
            }
        }
        bool pressEnabled = true;
        public LuckyDrawResultPopupPage(LuckyDrawProductDTO prize)
		{
			InitializeComponent ();
            // With a null prize, the image and label keep their XAML defaults.
            if (prize != null)
            {
                imgPrize.Source = prize.ImageUrl;
                lblPrizeName.Text = prize.Name;
            }
        }

        async void GoVoucher_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled)
            {
                // Cleared before awaiting the pop, so taps during the close animation are ignored.
                PressEnabled = false;
                // Subscribers must register with this page type as sender to receive it.
                MessagingCenter.Send(this, "OpenVoucherPage");
                await PopupNavigation.Instance.PopAsync();
                PressEnabled = true;
            }
        }
    }
}
