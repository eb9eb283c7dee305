/*
 * Lists products that can be redeemed with loyalty points and opens the detail page for the one
 * the user picks. ViewIsAppearing loads products from ILoyaltyService only while the list is
 * empty, so later appearances reuse the same items. LoadProduct turns each DTO into a
 * LoyaltyProductViewModel, adds the photo domain to each photo path and reduces the price to a
 * display string. SelectProductAsync pushes the detail page with the selected item as init data
 * and then clears the selection.
 */
using FreshMvvm;
using System;
using System.Collections.ObjectModel;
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

namespace VisitorUserApp.PageModel.Loyalty
{
    public class LoyaltyProductListPageModel : BasePageModel
    {
        private readonly ILoyaltyService _loyaltyService;
        private ICommand _selectProductCommand;
        public ICommand SelectProductCommand
        {
            get => _selectProductCommand;
            set
            {
                if (object.Equals(_selectProductCommand, value))
                    return;
                _selectProductCommand = value;
                RaisePropertyChanged(nameof(SelectProductCommand));
            }
        }

        private ObservableCollection<LoyaltyProductViewModel> _loyaltyProducts = new ObservableCollection<LoyaltyProductViewModel>();
        public ObservableCollection<LoyaltyProductViewModel> LoyaltyProducts
        {
            get => _loyaltyProducts;
            set
            {
                if (object.Equals(LoyaltyProducts, value))
                    return;
                _loyaltyProducts = value;
                RaisePropertyChanged(nameof(LoyaltyProducts));
            }
        }

        private LoyaltyProductViewModel _selectedProduct;
        public LoyaltyProductViewModel SelectedProduct
        {
            get => _selectedProduct;
            set
            {
                if (object.Equals(_selectedProduct, value))
                    return;
                _selectedProduct = value;
                RaisePropertyChanged(nameof(SelectedProduct));
            }
        }


        public LoyaltyProductListPageModel(ILoyaltyService loyaltyService)
        {
            _loyaltyService = loyaltyService;
            SelectProductCommand = new Command(async () => await SelectProductAsync());
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // If the service returns no products, the list stays empty and the next appearance
                // tries again.
                if (LoyaltyProducts.Count == 0)
                {
                    await LoadProduct();
                }                

                UserDialogs.Instance.HideLoading();
            }
        }

        private async Task LoadProduct()
        {
            LoyaltyProducts.Clear();
            var products = await _loyaltyService.GetLoyaltyProductByCompany();

            foreach (var product in products)
            {
                var model = new LoyaltyProductViewModel();

                model.Id = product.Id;
                model.Desc = product.Desc;
                model.Name = product.Name;
                // With no photos, CoverPhoto and PhotoUrls keep the view model's defaults.
                if (product.PhotoUrls.Count > 0)
                {
                    // The first photo serves as the cover and is also added to PhotoUrls.
                    model.CoverPhoto = Utils.GetPhotoDomain() + product.PhotoUrls.FirstOrDefault();
                    foreach (var photo in product.PhotoUrls)
                        model.PhotoUrls.Add(Utils.GetPhotoDomain() + photo);
                }
                // When a promotion exists, this takes the lower of the normal and promotional
                // points, each cast to int, and formats the result with no decimals. For example,
                // RedeemPoint 500 with PromotionRedeemPoint 350 gives "350", and 500 with no
                // promotion gives "500". The detail page parses this string back with
                // int.TryParse.
                model.Points = $"{(product.PromotionRedeemPoint.HasValue ? Math.Min((int)product.RedeemPoint, (int)product.PromotionRedeemPoint.Value) : (int)product.RedeemPoint):0}";
                model.RedeemableLocation = product.RedeemableLocation;
                model.TNC = product.TNC;
                // The "Valid till" prefix is fixed English text, while the month name follows the
                // current culture.
                model.ValidTill = "Valid till " + product.EndDate.ToString("dd MMM yyyy");


                LoyaltyProducts.Add(model);
            }
        }

        private async Task SelectProductAsync()
        {
            if (!PressEnabled)
                return;

            if (SelectedProduct == null)
                return;

            PressEnabled = false;

            // SelectedProduct becomes the init data for LoyaltyProductDetailPageModel.Init. The
            // push is non-modal and animated.
            await CoreMethods.PushPageModel<LoyaltyProductDetailPageModel>(SelectedProduct, false, true);

            // Resetting to null lets the same row be chosen again, because the setter ignores a
            // value equal to the current one.
            SelectedProduct = null;

            PressEnabled = true;
        }
    }
}
