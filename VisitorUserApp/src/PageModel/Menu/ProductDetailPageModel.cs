/*
 * Drives the product detail page, which opens from a ProductViewModel and either adds the product
 * to the shopping cart or starts a booking. Init takes the product, sets the starting quantity and
 * button text, and builds the contact icons. ViewIsAppearing then loads the app setting keys held
 * in AppSettings, restores any quantity already in the cart, and decides whether booking and the
 * quantity stepper are shown. BookingAsync reads those same setting keys and the product type to
 * pick the next page or the cart action. A stopwatch runs while the page is visible, and its
 * elapsed time is logged on each disappearance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.ViewModel.Shared;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace VisitorUserApp.PageModel.Menu
{
    /// <summary>
    /// Page model for ProductDetailPage. Several methods cast CurrentPage to that page type and
    /// write to its named controls directly.
    /// </summary>
    public class ProductDetailPageModel : BasePageModel
    {
        /// <summary>
        /// Like every property here, the setter raises PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        public ProductViewModel Product
        {
            get => _product;
            set
            {
                if (Equals(_product, value))
                {
                    return;
                }

                _product = value;
                RaisePropertyChanged(nameof(Product));
            }
        }
        /// <summary>
        /// Units ordered for a normal product, or the number of persons for a reservation. It
        /// starts at 1 and can reach 0 but never go below it.
        /// </summary>
        public int Quantity
        {
            get => _quantity;
            set
            {
                if (_quantity == value)
                {
                    return;
                }
                _quantity = value;
                RaisePropertyChanged(nameof(Quantity));
            }
        }
        /// <summary>
        /// Shows the quantity stepper. It is set only in ViewIsAppearing, for ordered normal
        /// products and for reservations.
        /// </summary>
        public  bool ProductQuantityVisibility
        {
            get => _productQuantityVisibility;
            set
            {
                if (_productQuantityVisibility == value)
                {
                    return;
                }
                _productQuantityVisibility = value;
                RaisePropertyChanged(nameof(ProductQuantityVisibility));
            }
        }
        public ICommand PopImageCommand
        {
            get => _popImageCommand;
            set
            {
                if (Equals(_popImageCommand, value))
                {
                    return;
                }
                _popImageCommand = value;
                RaisePropertyChanged(nameof(PopImageCommand));
            }
        }
        public ICommand BookingCommand
        {
            get => _bookingCommand;
            set
            {
                if (Equals(_bookingCommand, value))
                {
                    return;
                }
                _bookingCommand = value;
                RaisePropertyChanged(nameof(BookingCommand));
            }
        }
        public ICommand AddQuantityCommand
        {
            get => _addQuantityCommand;
            set
            {
                if (Equals(_addQuantityCommand, value))
                {
                    return;
                }
                _addQuantityCommand = value;
                RaisePropertyChanged(nameof(AddQuantityCommand));
            }
        }
        public ICommand DeductQuantityCommand
        {
            get => _deductQuantityCommand;
            set
            {
                if (Equals(_deductQuantityCommand, value))
                {
                    return;
                }
                _deductQuantityCommand = value;
                RaisePropertyChanged(nameof(DeductQuantityCommand));
            }
        }

        public ICommand TapWebsiteCommand
        {
            get => _tapWebsiteCommand;
            set
            {
                if (Equals(_tapWebsiteCommand, value))
                {
                    return;
                }
                _tapWebsiteCommand = value;
                RaisePropertyChanged(nameof(TapWebsiteCommand));
            }
        }

        public ICommand TapPhoneCommand
        {
            get => _tapPhoneCommand;
            set
            {
                if (Equals(_tapPhoneCommand, value))
                {
                    return;
                }
                _tapPhoneCommand = value;
                RaisePropertyChanged(nameof(TapPhoneCommand));
            }
        }

        public ICommand TapEmailCommand
        {
            get => _tapEmailCommand;
            set
            {
                if (Equals(_tapEmailCommand, value))
                {
                    return;
                }
                _tapEmailCommand = value;
                RaisePropertyChanged(nameof(TapEmailCommand));
            }
        }

        public ICommand OpenExternalAppCommand
        {
            get => _openExternalAppCommand;
            set
            {
                if (Equals(_openExternalAppCommand, value))
                {
                    return;
                }
                _openExternalAppCommand = value;
                RaisePropertyChanged(nameof(OpenExternalAppCommand));
            }
        }

        public ICommand NavigationCommand
        {
            get => _navigationCommand;
            set
            {
                if (Equals(_navigationCommand, value))
                {
                    return;
                }
                _navigationCommand = value;
                RaisePropertyChanged(nameof(NavigationCommand));
            }
        }

        /// <summary>
        /// Set in Init to the localized "add to cart" text for normal products, and to "Book Now"
        /// for every other type.
        /// </summary>
        public string ActionButtonText
        {
            get => _actionButtonText;
            set
            {
                if (string.Equals(_actionButtonText, value,StringComparison.Ordinal))
                {
                    return;
                }

                _actionButtonText = value;
                RaisePropertyChanged(nameof(ActionButtonText));
            }
        }

        /// <summary>
        /// Set only for reservation products, so the page can present the quantity as a number of
        /// persons.
        /// </summary>
        public bool IsReserveProduct
        {
            get => _isReserveProduct;
            set
            {
                if (_isReserveProduct == value)
                {
                    return;
                }

                _isReserveProduct = value;
                RaisePropertyChanged(nameof(IsReserveProduct));
            }
        }

        /// <summary>
        /// Setting keys from the application data store, replaced on each appearance. Until the
        /// first load finishes the list is empty, so BookingAsync reaches its final "does not
        /// support booking" branch.
        /// </summary>
        private List<string> AppSettings = new List<string>();
        private readonly IAnalyticService _analyticService;
        private readonly IApplicationDataStore _applicationDataStore;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        /// <summary>
        /// Never reset, so repeated Start/Stop cycles add up. Each logged duration is therefore the
        /// total visible time so far.
        /// </summary>
        private Stopwatch _watch = new Stopwatch();

        private ProductViewModel _product;
        private bool _productQuantityVisibility;
        private ICommand _popImageCommand;
        private ICommand _bookingCommand;
        private ICommand _addQuantityCommand;
        private ICommand _deductQuantityCommand;
        private ICommand _tapWebsiteCommand;
        private ICommand _tapPhoneCommand;
        private ICommand _tapEmailCommand;
        private ICommand _openExternalAppCommand;
        private ICommand _navigationCommand;
        private string _actionButtonText;
        private bool _isReserveProduct;

        /// <summary>
        /// A new page begins at one unit. Init overrides this when the product already carries a
        /// selected quantity.
        /// </summary>
        private int _quantity = 1;
        public ProductDetailPageModel(IApplicationDataStore applicationDataStore, ISecurityTokenDataStore securityTokenDataStore, IAnalyticService analyticService)
        {
            _securityTokenDataStore = securityTokenDataStore;
            _applicationDataStore = applicationDataStore;
            _analyticService = analyticService;

            // Each command parameter is turned into a string with ToString. Only NavigationCommand
            // uses ?., so a null parameter arrives at NavigationAsync as null.
            BookingCommand = new Command(async () => await BookingAsync());
            AddQuantityCommand = new Command(() => AddQuantity());
            TapWebsiteCommand = new Command<object>(async (uri) => await TapWebsiteAsync(uri.ToString()));
            TapPhoneCommand = new Command<object>(async (hp) => await TapPhoneAsync(hp.ToString()));
            TapEmailCommand = new Command<object>(async (email) => await TapEmailAsync(email.ToString()));
            OpenExternalAppCommand = new Command<object>(async (uri) => await OpenExternalApp(uri.ToString()));
            NavigationCommand = new Command<object>(async (latlng) => await NavigationAsync(latlng?.ToString()));
            DeductQuantityCommand = new Command(() => DeductQuantity());
            PopImageCommand = new Command<object>(async (imageUrl) => await PopImageAsync(imageUrl.ToString()));
        }
        /// <summary>
        /// Incrementing always restores the normal "add to cart" look for normal products. This
        /// undoes the red remove state that DeductQuantity sets at zero.
        /// </summary>
        private void AddQuantity()
        {
            Quantity++;
            if(Product.ProductType == ProductType.NormalProduct)
            {
                var _page = CurrentPage as ProductDetailPage;
                _page._btnAction.Text = AppResources.AddToCart;
                _page._btnAction.BackgroundColor = Utils.GetMyButtonColor();
            }
        }

        /// <summary>
        /// Zero is the floor, so a decrement at 0 is ignored.
        /// </summary>
        private void DeductQuantity()
        {
            if(Quantity == 0)
            {
                return;
            }
            Quantity--;
            // For a normal product, reaching 0 turns the action button into a red "remove from
            // cart" button. BookingAsync treats a zero quantity as removal from the cart.
            if (Quantity == 0 && Product.ProductType == ProductType.NormalProduct)
            {
                var _page = CurrentPage as ProductDetailPage;
                _page._btnAction.Text = AppResources.RemoveFromCart;
                _page._btnAction.BackgroundColor = Color.Red;
            }
        }

        /// <summary>
        /// Expects a "lat,lng" string. For example, "3.139, 101.6869" loses its space, splits into
        /// exactly two parts, and opens the map at (3.139, 101.6869). Any other shape does nothing.
        /// </summary>
        private async Task NavigationAsync(string latlng)
        {
            try
            {
                // A null argument throws here. The catch below absorbs it, so the tap has no
                // effect.
                latlng = latlng.Replace(" ", "");
                if (latlng.Contains(','))
                {
                    var data = latlng.Split(',');
                    if (data.Length == 2)
                    {
                        var getlatval = data[0];
                        var getlngval = data[1];
                        if (!string.IsNullOrEmpty(getlatval) && !string.IsNullOrEmpty(getlngval))
                        {
                            // Invariant culture means the dot is always read as the decimal
                            // separator, whatever the device locale.
                            double latval = double.Parse(getlatval, CultureInfo.InvariantCulture);
                            double lngval = double.Parse(getlngval, CultureInfo.InvariantCulture);
                            var location = new Location(latval,lngval);
                            var options = new MapLaunchOptions { NavigationMode = Xamarin.Essentials.NavigationMode.Default, Name = "" };

                            await Map.OpenAsync(location, options);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Used for social and messaging contacts. It opens the Url in the system-preferred
        /// browser, and a malformed URI is caught by the catch below.
        /// </summary>
        private async Task OpenExternalApp(string uri)
        {
            try
            {
                await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds a mailto URI from the contact value and hands it to the platform launcher, which
        /// opens the mail app.
        /// </summary>
        private async Task TapEmailAsync(string email)
        {
            try
            {
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri($"mailto:{email}"));
            }
            catch (Exception ex)
            {
            }
        }

        private async Task TapWebsiteAsync(string uri)
        {
            try
            {
                await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Prefixes the number with "tel:" so the platform dialer opens it.
        /// </summary>
        private async Task TapPhoneAsync(string hp)
        {
            try
            {
                await Xamarin.Essentials.Launcher.OpenAsync("tel:" + hp);
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Reservations have no price or rating to show, so that layout is hidden. It runs from
        /// Init and relies on CurrentPage already being a ProductDetailPage.
        /// </summary>
        private void IsPriceRatingHide()
        {
            if (Product != null && Product.ProductType == ProductType.Reservation)
            {
                var _page = CurrentPage as ProductDetailPage;
                _page._priceRatingLayout.IsVisible = false;

            }
        }

        /// <summary>
        /// Guests are stopped before anything else. A yes on the login prompt leads to the login
        /// flow, and either answer leaves the page unchanged.
        /// </summary>
        private async Task BookingAsync()
        {

            var sub = await _securityTokenDataStore.GetUserSubAsync();
            if (string.IsNullOrEmpty(sub))
            {
                var goToLogin = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.LoginRequired, AppResources.LoginToCont, AppResources.OK, AppResources.NotNow);
                if (goToLogin)
                {
                    Utils.GoLoginFromGuest();
                }
                return;

            }
            // PressEnabled blocks a second tap while a navigation is running. Every early return
            // inside this block sets it back to true before leaving.
            if (PressEnabled)
            {

                PressEnabled = false;
                var appointmentViewModel = new RetailAppointmentViewModel();
                // The chosen quantity is written onto the product itself, so it travels to the
                // next page inside the appointment view model.
                Product.SelectedQuantity = Quantity;
                appointmentViewModel.Products.Add(Product);
                // Branches are checked in order. A service product goes to staff selection if
                // APPOINT_WITH_HOST is set, even when APPOINT_WITHOUT_HOST is also set.
                if (AppSettings.Contains("APPOINT_WITH_HOST") && Product.ProductType == ProductType.ServiceProduct)
                {
                    await CoreMethods.PushPageModel<SelectServiceCrewPageModel>(appointmentViewModel, false, true);
                }
                else if (AppSettings.Contains("APPOINT_WITHOUT_HOST") && Product.ProductType == ProductType.ServiceProduct)
                {
                    // Without a host, an empty staff record stands in for a chosen crew member,
                    // and the flow skips straight to date selection.
                    appointmentViewModel.Staff = Utils.GetEmptyStaff();
                    await CoreMethods.PushPageModel<SelectAppointmentDatePageModel>(appointmentViewModel, false, true);
                }
                else if (Product.ProductType == ProductType.Reservation)
                {
                    // A reservation needs at least one person. The alert is shown and the button
                    // is re-enabled without navigating.
                    if (Quantity <= 0)
                    {
                        await CurrentPage.DisplayAlert(AppResources.Alert, "Number of persons must greater than 0", AppResources.OK);

                        PressEnabled = true;
                        return;
                    }
                    appointmentViewModel.Staff = Utils.GetEmptyStaff();
                    await CoreMethods.PushPageModel<SelectAppointmentDatePageModel>(appointmentViewModel, false, true);
                }
                else if (AppSettings.Contains("Order_Product") && Product.ProductType == ProductType.NormalProduct)
                {
                    // A zero quantity for a normal product means "remove from cart". The item is
                    // removed and the page closes.
                    if (Quantity <= 0)
                    {
                        await _securityTokenDataStore.RemoveItemFromShoppingCart(Product);
                        await CoreMethods.PopPageModel(false, true);

                        PressEnabled = true;
                        return;
                    }
                    // The cart entry records the product, quantity and branch id, then the page
                    // closes.
                    var ShoppingCart = new ShoppingCartViewModel();
                    ShoppingCart.Product = Product;
                    ShoppingCart.Quantity = Quantity;
                    ShoppingCart.BranchId = Product.CompanyBranchId.ToString();
                    await _securityTokenDataStore.SaveShoppingCartItems(ShoppingCart);
                    await CoreMethods.PopPageModel(false, true);

                }
                else
                {
                    await CurrentPage.DisplayAlert(AppResources.Alert, "This app does not support booking. Please contact administrator to enable.", AppResources.OK);
                }
                PressEnabled = true;
            }
        }

        private ShopViewModel _branch;
        /// <summary>
        /// It runs on every appearance, so settings, cart quantity and booking flags are refreshed
        /// each time the page returns to view.
        /// </summary>
        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            _branch = await _securityTokenDataStore.GetBranchInfo();

            AppSettings = await _applicationDataStore.GetSettings();

            // For orderable normal products, the quantity is restored from an existing cart entry
            // that matches by product Id. Without a match, the value from Init is kept.
            if(AppSettings.Contains("Order_Product") && Product.ProductType == ProductType.NormalProduct)
            {
                var shoppingList = await _securityTokenDataStore.GetShoppingCartItem();
                var isProductInCart = shoppingList.FirstOrDefault(x => x.Product.Id == Product.Id);
                if (isProductInCart != null)
                {
                    Quantity = isProductInCart.Quantity;
                }
                ProductQuantityVisibility = true;
                Product.CanBook = true;
            }
            // Service products become bookable when either appointment mode is enabled.
            if (AppSettings.Contains("APPOINT_WITHOUT_HOST") || AppSettings.Contains("APPOINT_WITH_HOST"))
            {
                if (Product.ProductType == ProductType.ServiceProduct)
                {
                    Product.CanBook = true;
                }
            }
            // Reservations are always bookable, whatever the settings say.
            if (Product.ProductType == ProductType.Reservation)
            {
                //Force to Show Quantity as People Number
                ProductQuantityVisibility = true;
                Product.CanBook = true;
                IsReserveProduct = true;
            }
            // Timing starts only after the awaited loads, so load time is not counted as viewing
            // time.
            _watch.Start();
        }
        protected async override void ViewIsDisappearing(object sender, EventArgs e)
        {
            // The duration is logged before Stop is called.
            LogProductViewDuration();
            _watch.Stop();
            base.ViewIsDisappearing(sender, e);

            // Closes any open popup, such as the enlarged image, so it does not outlive the page.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
        }
        /// <summary>
        /// Everything inside runs only when the navigation data is a ProductViewModel.
        /// </summary>
        public async override void Init(object initData)
        {
            base.Init(initData);
            if (initData is ProductViewModel)
            {
                Product = initData as ProductViewModel;
                // A SelectedQuantity of 0 means none was chosen, so the page starts at 1.
                // Otherwise it resumes at, for example, 3.
                Quantity = Product.SelectedQuantity == 0 ? 1 : Product.SelectedQuantity;
                //Default Value
                ActionButtonText = Product.ProductType == ProductType.NormalProduct ? AppResources.AddToCart : "Book Now";
                IsPriceRatingHide();
                // Contact icons are added to the page's contact layout once, at initialization.
                if (Product.Contacts.Count > 0)
                {
                    BuildContactLayout(Product.Contacts);
                }
                //To avoid data null
                if (string.IsNullOrEmpty(Product.FullDescription))
                {
                    Product.FullDescription = Product.ShortDescription;
                }
            }
            // Called even when the init data is not a product.
            BugFixLayoutNotShow();
        }
        /// <summary>
        /// At about 100, 600 and 1400 ms after Init, it raises Quantity by one and lowers it again
        /// on the main thread. The value ends where it started, but two Quantity change
        /// notifications fire each time. Each delay is awaited along with the continuation that
        /// queues the update, so the three steps run one after another.
        /// </summary>
        private async void BugFixLayoutNotShow()
        {
            await Task.Delay(100).ContinueWith(s =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Quantity++;
                    Quantity--;
                });
            });
            await Task.Delay(500).ContinueWith(s =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Quantity++;
                    Quantity--;
                });
            });
            await Task.Delay(800).ContinueWith(s =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Quantity++;
                    Quantity--;
                });
            });
        }
        /// <summary>
        /// The log call runs on the thread pool and is not awaited, so leaving the page never waits
        /// on analytics.
        /// </summary>
        private void LogProductViewDuration()
        {
            _ = Task.Run(async () => { await _analyticService.LogProductViewDuration(_watch.ElapsedMilliseconds, Product.Id); });
        }
        /// <summary>
        /// Nothing is built when the current page is not a ProductDetailPage.
        /// </summary>
        private void BuildContactLayout(List<ContactViewModel> contacts)
        {
            var page = CurrentPage as ProductDetailPage;
            if(page == null)
            {
                return;
            }
            foreach (var contact in contacts)
            {
                page._contactLayout.Children.Add(BuildSingleContactLayout(contact));
            }
        }
        /// <summary>
        /// Each contact becomes a padded 35x35 icon. Its tap command depends on the contact type,
        /// and contact.Url is always the parameter. Phone dials, Website and the social or
        /// messaging types open the browser, Email opens mail, and Map starts navigation. Any other
        /// type gets an icon with no tap action.
        /// </summary>
        private ContentView BuildSingleContactLayout(ContactViewModel contact)
        {
            var layout = new ContentView();
            layout.Padding = new Thickness(15, 10, 15, 10);
            var img = new Image();
            img.WidthRequest = 35;
            img.HeightRequest = 35;
            img.Source = Utils.GetContactIconUrl(contact.ContactType);
            //Assign Tap Event
            if(contact.ContactType == ContactType.Phone)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = TapPhoneCommand,
                    CommandParameter = contact.Url
                });
            }
            else if(contact.ContactType == ContactType.Website)
            {

                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = TapWebsiteCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.WhatsApp)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Wechat)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Email)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = TapEmailCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Instagram)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Twitter)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.YouTube)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Facebook)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Map)
            {
                layout.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = NavigationCommand,
                    CommandParameter = contact.Url
                });
            }
            layout.Content = img;
            return layout;
        }
        /// <summary>
        /// Uses the same PressEnabled guard as booking, so quick repeated taps push only one popup.
        /// </summary>
        private async Task PopImageAsync(string url)
        {
            if (!PressEnabled)
            {
                return;
            }
            PressEnabled = false;
            await PopupNavigation.Instance.PushAsync(new ImagePopupPage(url));
            PressEnabled = true;

        }
    }
}
