/*
 * Shows the loyalty home screen: an account QR code, the current tier, an animated points balance
 * and up to five products. When the view appears, the QR code and products load only if they are
 * still empty, while account info reloads every time. Pull-to-refresh reloads account info and
 * products together. Every navigation command uses the shared PressEnabled flag so a second tap is
 * ignored while a push is in progress. The WalletUpdate flag is set from data passed back to this
 * page in ReverseInit and cleared when the user opens the wallet.
 */
using Acr.UserDialogs;
using Akavache;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Loyalty;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Loyalty;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Loyalty
{
    /// <summary>
    /// IAnimatable lets this page model own the points animation started in AnimateAmountChange;
    /// its two batch methods do nothing.
    /// </summary>
    public class LoyaltyMainPageModel : BasePageModel, IAnimatable
    {
        private readonly ILoyaltyService _loyaltyService;
        private ICommand _goWalletCommand;
        public ICommand GoWalletCommand
        {
            get { return _goWalletCommand; }
            set
            {
                if (object.Equals(_goWalletCommand, value))
                    return;

                _goWalletCommand = value;
                RaisePropertyChanged("GoWalletCommand");
            }
        }

        private ICommand _showQrCommand;
        public ICommand ShowQrCommand
        {
            get { return _showQrCommand; }
            set
            {
                if (object.Equals(_showQrCommand, value))
                    return;

                _showQrCommand = value;
                RaisePropertyChanged("ShowQrCommand");
            }
        }

        /// <summary>
        /// Filled in place by LoadTopFiveProduct. ViewIsAppearing reloads products only when the
        /// collection's count is zero.
        /// </summary>
        private ObservableCollection<LoyaltyProductViewModel> _loyaltyProducts = new ObservableCollection<LoyaltyProductViewModel>();
        public ObservableCollection<LoyaltyProductViewModel> LoyaltyProducts
        {
            get { return _loyaltyProducts; }
            set
            {
                if (object.Equals(LoyaltyProducts, value))
                    return;

                _loyaltyProducts = value;
                RaisePropertyChanged("LoyaltyProducts");
            }
        }

        private ICommand _selectProductCommand;
        public ICommand SelectProductCommand
        {
            get { return _selectProductCommand; }
            set
            {
                if (object.Equals(_selectProductCommand, value))
                    return;

                _selectProductCommand = value;
                RaisePropertyChanged("SelectProductCommand");
            }
        }

        private ICommand _viewAllProductCommand;
        public ICommand ViewAllProductCommand
        {
            get { return _viewAllProductCommand; }
            set
            {
                if (object.Equals(_viewAllProductCommand, value))
                    return;

                _viewAllProductCommand = value;
                RaisePropertyChanged("ViewAllProductCommand");
            }
        }

        private ICommand _goPointHistoryCommand;
        public ICommand GoPointHistoryCommand
        {
            get { return _goPointHistoryCommand; }
            set
            {
                if (object.Equals(_goPointHistoryCommand, value))
                    return;

                _goPointHistoryCommand = value;
                RaisePropertyChanged("GoPointHistoryCommand");
            }
        }

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set
            {
                if (object.Equals(_refreshCommand, value))
                    return;

                _refreshCommand = value;
                RaisePropertyChanged("RefreshCommand");
            }
        }

        /// <summary>
        /// Bound to the pull-to-refresh state. This class only ever sets it to false, in
        /// RefreshAllAsync.
        /// </summary>
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                RaisePropertyChanged("IsRefreshing");
            }
        }


        private ICommand _goTierInfoCommand;
        public ICommand GoTierInfoCommand
        {
            get { return _goTierInfoCommand; }
            set
            {
                if (object.Equals(_goTierInfoCommand, value))
                    return;

                _goTierInfoCommand = value;
                RaisePropertyChanged("GoTierInfoCommand");
            }
        }

        private LoyaltyProductViewModel _selectedProduct;
        public LoyaltyProductViewModel SelectedProduct
        {
            get { return _selectedProduct; }
            set
            {
                if (object.Equals(_selectedProduct, value))
                    return;

                _selectedProduct = value;
                RaisePropertyChanged("SelectedProduct");
            }
        }

        private string _accountQrCode;
        public string AccountQrCode
        {
            get { return _accountQrCode; }
            set
            {
                if (string.Equals(_accountQrCode, value, StringComparison.Ordinal)) 
                    return;

                _accountQrCode = value;
                RaisePropertyChanged("AccountQrCode");
            }
        }

        /// <summary>
        /// Moves in animation steps from AnimateAmountChange rather than jumping straight to the
        /// service value, so a binding sees several intermediate values.
        /// </summary>
        private int _availablePoints;
        public int AvailablePoint
        {
            get { return _availablePoints; }
            set
            {
                if (_availablePoints == value)
                    return;

                _availablePoints = value;
                RaisePropertyChanged("AvailablePoint");
            }
        }

        private string _currentTierName;
        public string CurrentTierName
        {
            get { return _currentTierName; }
            set
            {
                if (string.Equals(_currentTierName, value, StringComparison.Ordinal))
                    return;

                _currentTierName = value;
                RaisePropertyChanged("CurrentTierName");
            }
        }

        /// <summary>
        /// Set by ReverseInit from a LoyaltyRefreshViewModel passed back to this page, and cleared
        /// by GoWalletAsync.
        /// </summary>
        private bool _walletUpdate;
        public bool WalletUpdate
        {
            get { return _walletUpdate; }
            set
            {
                if (_walletUpdate == value)
                    return;

                _walletUpdate = value;
                RaisePropertyChanged("WalletUpdate");
            }
        }
        /// <summary>
        /// Holds the latest account info result, which is null if the service returned null.
        /// GoTierInfoAsync passes it on as is.
        /// </summary>
        private LoyaltyAppAccDTO _loyaltyAppAccDTO;

        public LoyaltyMainPageModel(ILoyaltyService loyaltyService)
        {
            // Each command wraps an async method in a Command so its task is awaited inside the
            // lambda.
            _loyaltyService = loyaltyService;
            GoWalletCommand = new Command(async () => await GoWalletAsync());

            ShowQrCommand = new Command(async () => await ShowQrAsync());
            SelectProductCommand = new Command(async () => await SelectProductAsync());
            ViewAllProductCommand = new Command(async () => await ViewAllProductAsync());
            GoPointHistoryCommand = new Command(async () => await GoPointHistoryAsync());
            RefreshCommand = new Command(async () => await RefreshAllAsync());
            GoTierInfoCommand = new Command(async () => await GoTierInfoAsync());
        }

        private async Task GoTierInfoAsync()
        {
            // PressEnabled is shared by all navigation commands. While one push is awaiting, every
            // other tap returns here without doing anything.
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            // The tier page gets whatever _loyaltyAppAccDTO holds at this moment, so it is null if
            // account info has not loaded yet.
            await CoreMethods.PushPageModel<LoyatlyTierInfoPageModel>(_loyaltyAppAccDTO);

            PressEnabled = true;
        }

            /// <summary>
            /// Only a LoyaltyRefreshViewModel is recognised. Any other returned object, or null,
            /// leaves WalletUpdate unchanged.
            /// </summary>
            public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            var result = returnedData as LoyaltyRefreshViewModel;
            if (result != null)
            {
                WalletUpdate = result.WalletRefresh;
            }
        }

        /// <summary>
        /// Pull-to-refresh reloads the account info and products together, but not the QR code.
        /// IsRefreshing is reset after both finish, whether or not either one throws.
        /// </summary>
        private async Task RefreshAllAsync()
        {
            try
            {
                // Both loads start before either is awaited, so they run at the same time. WhenAll
                // rethrows a failure, and its message is shown in the toast.
                var t1 = LoadAccInfo();
                var t2 = LoadTopFiveProduct();
                await Task.WhenAll(t1, t2);
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast(new ToastConfig(ex.Message));
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            

            // The loading dialog stays up until all three loads below finish.
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // The QR code is fetched only once per page model instance. Neither
                // pull-to-refresh nor later appearances fetch it again.
                if (string.IsNullOrEmpty(AccountQrCode))
                {
                    AccountQrCode = await _loyaltyService.LoadAccountQr();
                }
                // Products are loaded only the first time, or again if the collection is empty.
                if (LoyaltyProducts.Count == 0)
                {
                    await LoadTopFiveProduct();
                }
                
                // Account info reloads on every appearance, so points and tier reflect changes
                // made on pushed pages.
                await LoadAccInfo();
                UserDialogs.Instance.HideLoading();
            }
        }

        protected override async void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Closes any open popup, such as the QR popup from ShowQrAsync, so it does not stay on
            // screen after this page is hidden.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
        }

        /// <summary>
        /// Counts from the current AvailablePoint to newPoint. For example, going from 0 to 1200
        /// the callback truncates each eased value, such as 599.7 to 599, until it reaches 1200.
        /// </summary>
        private void AnimateAmountChange(double newPoint)
        {
            var ani = new Animation(v =>
            {
                AvailablePoint = (int)v;
            }, AvailablePoint, newPoint);

            // Uses a 10 ms step over 300 ms with SinOut easing, so most of the change happens
            // early. "ChangeAmount" names the animation on this owner.
            ani.Commit(this, "ChangeAmount", 10, 300, Easing.SinOut);
        }

        public async Task LoadAccInfo()
        {
            // If the service returns null, the tier name and points are left as they were.
            _loyaltyAppAccDTO = await _loyaltyService.GetLoyaltyAccountInfo();
            if (_loyaltyAppAccDTO != null)
            {
                CurrentTierName = _loyaltyAppAccDTO.CurrentTier;
                // AvailablePoint is turned into a double through its string form so it can serve
                // as the animation end value.
                AnimateAmountChange(double.Parse(_loyaltyAppAccDTO.AvailablePoint.ToString()));
            }
        }

        private async Task LoadTopFiveProduct()
        {
            // The collection is emptied before the service call, so the list shows no items while
            // the request is in progress.
            LoyaltyProducts.Clear();
            // Keeps at most the first five products in the order the service returns them.
            foreach (var product in (await _loyaltyService.GetLoyaltyProductByCompany()).Take(5).ToList())
            {
                var obj = new LoyaltyProductViewModel();
                obj.Id = product.Id;
                obj.Desc = product.Desc;
                obj.Name = product.Name;
                // The first photo becomes the cover. Every photo, including the first, is also
                // added to PhotoUrls, each prefixed with the photo domain.
                if (product.PhotoUrls.Count > 0)
                {
                    obj.CoverPhoto = Utils.GetPhotoDomain() + product.PhotoUrls.FirstOrDefault();
                    foreach (var p in product.PhotoUrls)
                    {
                        obj.PhotoUrls.Add(Utils.GetPhotoDomain() + p);
                    }
                }
                // Shows the lower of the normal and promotion prices, both cast to int. For
                // example, 500 and 350 shows as 350. Without a promotion price, the normal price
                // is shown.
                obj.Points = string.Format("{0:0}", product.PromotionRedeemPoint.HasValue
                    ? Math.Min((int)product.RedeemPoint, (int)product.PromotionRedeemPoint.Value)
                    : (int)product.RedeemPoint);
                obj.RedeemableLocation = product.RedeemableLocation;
                obj.TNC = product.TNC;
                // The end date is formatted as a two-digit day, an abbreviated month name and a
                // four-digit year, after the localized ValidTill prefix.
                obj.ValidTill = AppResources.ValidTill + " " + product.EndDate.ToString("dd MMM yyyy");
                LoyaltyProducts.Add(obj);
            }
        }

        private async Task GoPointHistoryAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;

            await CoreMethods.PushPageModel<LoyaltyPointHistoryPageModel>();
            PressEnabled = true;
        }

        private async Task ViewAllProductAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            await CoreMethods.PushPageModel<LoyaltyProductListPageModel>();
            PressEnabled = true;
        }

        private async Task SelectProductAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            // A null selection returns before PressEnabled changes, so other commands stay usable.
            if (SelectedProduct == null)
            {
                return;
            }

            PressEnabled = false;
            await CoreMethods.PushPageModel<LoyaltyProductDetailPageModel>(SelectedProduct);
            // Clearing the selection matters because the setter ignores equal values. Without
            // this, choosing the same product again would raise no change.
            SelectedProduct = null;
            PressEnabled = true;
        }

        private async Task GoWalletAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            // Clearing the flag before the push means only a later ReverseInit can set it again.
            WalletUpdate = false;
            await CoreMethods.PushPageModel<LoyaltyVoucherWalletPageModel>();
            PressEnabled = true;
        }

        private async Task ShowQrAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            // Shows the account QR code loaded in ViewIsAppearing. It is null or empty if that
            // load has not yet produced a value.
            await PopupNavigation.Instance.PushAsync(new QrCodePopupPage(AccountQrCode));
            PressEnabled = true;
        }

        /// <summary>
        /// Required by IAnimatable. Both batch methods are intentionally empty.
        /// </summary>
        public void BatchBegin()
        {
            
        }

        public void BatchCommit()
        {
            
        }
    }
}
