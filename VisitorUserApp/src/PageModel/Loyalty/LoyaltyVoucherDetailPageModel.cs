/*
 * Shows one wallet voucher received through navigation, with one command that opens its QR code in
 * a popup and one that toggles the page's list of redeemable locations. Init stores the voucher
 * and builds the location rows directly into the page's layout, so the page must already be
 * CurrentPage at that point. Both commands use PressEnabled to ignore presses while one is being
 * handled.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Loyalty;
using VisitorUserApp.Page.Loyalty;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Page.PopUp;
using ZXing;

namespace VisitorUserApp.PageModel.Loyalty
{
    public class LoyaltyVoucherDetailPageModel : BasePageModel
    {

        private ICommand _showQRCommand, _expandLocationCommand;
        public ICommand ShowQRCommand
        {
            get => _showQRCommand;
            set
            {
                if (object.Equals(_showQRCommand, value))
                    return;
                _showQRCommand = value;
                RaisePropertyChanged(nameof(ShowQRCommand));
            }
        }

        public ICommand ExpandLocationCommand
        {
            get => _expandLocationCommand;
            set
            {
                if (object.Equals(_expandLocationCommand, value))
                    return;
                _expandLocationCommand = value;
                RaisePropertyChanged(nameof(ExpandLocationCommand));
            }
        }

        private LoyaltyVoucherViewModel _voucher;
        public LoyaltyVoucherViewModel Voucher
        {
            get => _voucher;
            set
            {
                if (object.Equals(_voucher, value))
                    return;
                _voucher = value;
                RaisePropertyChanged(nameof(Voucher));
            }
        }

        /// <summary>
        /// Needs no service, because everything shown comes from the voucher given to Init.
        /// </summary>
        public LoyaltyVoucherDetailPageModel()
        {
            ExpandLocationCommand = new Command(() => ExpandLocation());
            ShowQRCommand = new Command(async () => await ShowQRAsync());
        }

        private async Task ShowQRAsync()
        {
            if (PressEnabled == false)
                return;

            PressEnabled = false;

            // Hands the voucher's QR code value to QrCodePopupPage. Presses are enabled again once
            // the push completes, not when the popup is closed.
            await PopupNavigation.Instance.PushAsync(new QrCodePopupPage(Voucher.QRCode), true);

            PressEnabled = true;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData is LoyaltyVoucherViewModel model)
            {
                Voucher = model;
                // RedeemableLocation must be non-null, because BuildLocation enumerates it
                // directly.
                BuildLocation(Voucher.RedeemableLocation);
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
        }

        private void ExpandLocation()
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;

            // Each press flips visibility, so hidden becomes shown and shown becomes hidden.
            // CurrentPage must be a LoyaltyVoucherDetailPage.
            var page = CurrentPage as LoyaltyVoucherDetailPage;

            page._locationLayout.IsVisible = !page._locationLayout.IsVisible;

            PressEnabled = true;
        }

        private void BuildLocation(List<string> locations)
        {
            var page = CurrentPage as LoyaltyVoucherDetailPage;

            // Clears existing rows so a repeated Init does not duplicate locations. Each location
            // then becomes a padded row with a black 16-point label that starts with a dash.
            page._locationLayout.Children.Clear();

            foreach (var location in locations)
            {
                var content = new ContentView();
                content.Padding = new Thickness(15, 10, 15, 10);

                var label = new Label();
                label.Text = " - " + location;
                label.TextColor = Color.Black;
                label.FontSize = 16;

                content.Content = label;

                page._locationLayout.Children.Add(content);
            }
        }
    }
}
