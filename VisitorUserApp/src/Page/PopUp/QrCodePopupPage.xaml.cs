/*
 * Shows a QR code in a popup and raises screen brightness to 0.9 while it is visible, then
 * restores the level read on appearing once it disappears.
 */
using Rg.Plugins.Popup.Pages;
using VisitorUserApp.Abstractions.PlatformSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrCodePopupPage : PopupPage {

        float userBrightness;

        public QrCodePopupPage(string qr) {
            InitializeComponent();
            qrImage.BarcodeValue = qr;
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            // Read before raising the brightness so OnDisappearing can put back the user's own
            // level.
            userBrightness = DependencyService.Get<IBrightnessService>().GetBrightness();
            DependencyService.Get<IBrightnessService>().SetBrightness(0.9f);
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();

            DependencyService.Get<IBrightnessService>().SetBrightness(userBrightness);
        }
    }
}
