/*
 * Shows one loyalty product received through navigation and lets the user redeem it for points,
 * open its photos in a popup and toggle a list of redeemable locations. Init stores the product
 * and builds the location rows once, and the commands then act on that stored Product and on the
 * page instance. Redeeming fetches the account balance, checks it against the product's points,
 * asks for confirmation and, on success, pops back with a refresh flag. Each command handler uses
 * PressEnabled to ignore presses while another is being handled.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Loyalty;
using VisitorUserApp.Page.Loyalty;
using Xamarin.Forms;
using Acr.UserDialogs;
using VisitorUserApp.ViewModel.Booking;
using VisitorUserApp.DTO.Loyalty;

using Rg.Plugins.Popup.Services;
using VisitorUserApp.Page.PopUp;

namespace VisitorUserApp.PageModel.Loyalty
{
    public class LoyaltyProductDetailPageModel : BasePageModel
    {
        private readonly ILoyaltyService _loyaltyService;
        private ICommand _redeemCommand, _expandLocationCommand, _popImageCommand;
        public ICommand RedeemCommand
        {
            get => _redeemCommand;
            set
            {
                if (object.Equals(_redeemCommand, value))
                    return;
                _redeemCommand = value;
                RaisePropertyChanged(nameof(RedeemCommand));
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

        public ICommand PopImageCommand
        {
            get => _popImageCommand;
            set
            {
                if (object.Equals(_popImageCommand, value))
                    return;
                _popImageCommand = value;
                RaisePropertyChanged(nameof(PopImageCommand));
            }
        }

        private LoyaltyProductViewModel _product;
        public LoyaltyProductViewModel Product
        {
            get => _product;
            set
            {
                if (object.Equals(_product, value))
                    return;
                _product = value;
                RaisePropertyChanged(nameof(Product));
            }
        }


        public LoyaltyProductDetailPageModel(ILoyaltyService loyaltyService)
        {
            _loyaltyService = loyaltyService;
            RedeemCommand = new Command(async () => await RedeemAsync());
            ExpandLocationCommand = new Command(() => ExpandLocation());
            // The command parameter is taken as the image address and turned into a string before
            // it is passed to PopImageAsync.
            PopImageCommand = new Command(async (imageUrl) => await PopImageAsync(imageUrl.ToString()));
        }

        private void ExpandLocation()
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;

            // Reaches into the concrete page to flip its location layout, so CurrentPage must be a
            // LoyaltyProductDetailPage.
            var page = CurrentPage as LoyaltyProductDetailPage;

            page._locationLayout.IsVisible = !page._locationLayout.IsVisible;

            PressEnabled = true;
        }

        private void BuildLocation(List<string> locations)
        {
            var page = CurrentPage as LoyaltyProductDetailPage;

            // Clearing first keeps rows from piling up if Init runs again with another product.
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

        private async Task RedeemAsync()
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;

            // If the lookup returns null, the method skips every alert and only re-enables
            // presses.
            LoyaltyAppAccDTO account = null;

            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                account = await _loyaltyService.GetLoyaltyAccountInfo();

                UserDialogs.Instance.HideLoading();
            }

            // Points is a string. The list page formats it as a whole number, so TryParse succeeds
            // for products that come from there. A non-numeric value ends the flow with no
            // message.
            if (account != null && int.TryParse(Product.Points, out int pointsRequired))
            {
                // For example, 300 available against 350 required shows the insufficient-points
                // alert, while 350 against 350 goes on to confirmation.
                if (account.AvailablePoint < pointsRequired)
                {
                    await CurrentPage.DisplayAlert(AppResources.UhOh, AppResources.InsufficientPoints, AppResources.OK);
                }
                else
                {
                    // A two-button DisplayAlert returns true for the first button, so only OK goes
                    // on to redemption.
                    if (await CurrentPage.DisplayAlert(AppResources.Confirmation, string.Format(AppResources.SureToRedeem, pointsRequired), AppResources.OK, AppResources.Cancel))
                    {
                        if (await _loyaltyService.RedeemProduct(Product.Id))
                        {
                            // Pops this page and hands a LoyaltyRefreshViewModel with
                            // WalletRefresh set to the previous page model. The pop is non-modal
                            // and animated.
                            await CoreMethods.PopPageModel(new LoyaltyRefreshViewModel { WalletRefresh = true }, false, true);
                        }
                    }
                }
            }

            // Every path that gets past the guard and returns normally ends here, including
            // cancel, insufficient points and a failed redemption.
            PressEnabled = true;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData is LoyaltyProductViewModel model)
            {
                Product = model;
                BuildLocation(Product.RedeemableLocation);
            }
        }


        private async Task PopImageAsync(string url)
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;

            await PopupNavigation.Instance.PushAsync(new ImagePopupPage(url), true);

            PressEnabled = true;
        }


        protected override async void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);

            // Closes any open image popup so it does not stay on screen above the next page.
            if (PopupNavigation.Instance.PopupStack.Any())
                await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
