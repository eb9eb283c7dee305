/*
 * Backs the branch details screen: it loads the current branch's catalogue, splits it into
 * products and services, and shows each as category groups on its own tab, with commands for
 * opening an item, switching branch, picking a category, refreshing and viewing the cart.
 * ViewIsAppearing drives the flow: it reads the settings, the stored branch and the saved cart,
 * and calls GetAllProductServices only while both group collections are empty.
 * GetAllProductServices maps each catalogue item to a ProductViewModel and hands the two lists to
 * SetProductGroup and SetService. Those rebuild the groups, the category names for the picker and
 * a per-position category list. The view then reports its first visible index to
 * UpdateProductSelectedCategory or UpdateServiceSelectedCategory, which look up SelectedCategory
 * in those per-position lists.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Windows.Input;
using VisitorUserApp.Resources.Language;
using System.Collections.ObjectModel;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.PageModel.Booking;
using System.Threading.Tasks;
using System.Linq;
using VisitorUserApp.Abstractions.Application;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using VisitorUserApp.ViewModel.Shared;
using VisitorUserApp.Page.Appointment;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.Enum;
using VisitorUserApp.Page.Menu;

namespace VisitorUserApp.PageModel.Menu
{
    public partial class BranchDetailsPageModel: BasePageModel ,INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// Injected dependencies: _companyService fetches the branch catalogue,
        /// _securityTokenDataStore supplies the signed-in user, the stored branch and the saved
        /// cart, and _applicationDataStore supplies the enabled settings.
        /// </summary>
        private readonly ICompanyService _companyService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IApplicationDataStore _applicationDataStore;


        #region Properties
        /// <summary>
        /// Branch being shown; GetAllProductServices reads its BranchId. Init may set it, but every
        /// ViewIsAppearing overwrites it with the stored branch info.
        /// </summary>
        private ShopViewModel _shopModel;
        public ShopViewModel ShopModel
        {
            get { return _shopModel; }
            set
            {
                // The equality guard skips the change notification when the same instance is
                // assigned again; the other properties below follow the same pattern.
                if (Equals(_shopModel, value))
                {
                    return;
                }

                _shopModel = value;

                RaisePropertyChanged(nameof(ShopModel));
            }
        }

        /// <summary>
        /// Service groups for the services tab. SetService replaces the whole collection, and
        /// SelectBranchAsync clears it. When both group collections are empty, ViewIsAppearing
        /// reloads the catalogue.
        /// </summary>
        private ObservableCollection<ProductGroupViewModel> serviceGroups = new ObservableCollection<ProductGroupViewModel>();
        public ObservableCollection<ProductGroupViewModel> ServiceGroups
        {
            get
            {
                return serviceGroups;
            }
            set
            {
                if (Equals(ServiceGroups, value))
                {
                    return;
                }

                serviceGroups = value;

                RaisePropertyChanged(nameof(ServiceGroups));
            }
        }

        private ObservableCollection<ProductGroupViewModel> productGroups = new ObservableCollection<ProductGroupViewModel>();
        public ObservableCollection<ProductGroupViewModel> ProductGroups
        {
            get
            {
                return productGroups;
            }
            set
            {
                if (Equals(ProductGroups, value))
                {
                    return;
                }

                productGroups = value;

                RaisePropertyChanged(nameof(ProductGroups));
            }
        }

        private ICommand _selectProductCommand;
        public ICommand SelectProductCommand
        {
            get { return _selectProductCommand; }
            set
            {
                if (Equals(_selectProductCommand, value))
                {
                    return;
                }
                _selectProductCommand = value;
                RaisePropertyChanged(nameof(SelectProductCommand));
            }
        }

        private ICommand _selectServiceCommand;
        public ICommand SelectServiceCommand
        {
            get { return _selectServiceCommand; }
            set
            {
                if (Equals(_selectServiceCommand, value))
                {
                    return;
                }
                _selectServiceCommand = value;
                RaisePropertyChanged(nameof(SelectServiceCommand));
            }
        }

        private ICommand _selectBranchCommand;
        public ICommand SelectBranchCommand
        {
            get { return _selectBranchCommand; }
            set
            {
                if (Equals(_selectBranchCommand, value))
                {
                    return;
                }
                _selectBranchCommand = value;
                RaisePropertyChanged(nameof(SelectBranchCommand));
            }
        }

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set
            {
                if (Equals(_refreshCommand, value))
                {
                    return;
                }
                _refreshCommand = value;
                RaisePropertyChanged(nameof(RefreshCommand));
            }
        }

        private ICommand _showCategoryCommand;
        public ICommand ShowCategoryCommand
        {
            get { return _showCategoryCommand; }
            set
            {
                if (Equals(_showCategoryCommand, value))
                {
                    return;
                }
                _showCategoryCommand = value;
                RaisePropertyChanged(nameof(ShowCategoryCommand));
            }
        }

        private ICommand _openSearchCommand;
        public ICommand OpenSearchCommand
        {
            get { return _openSearchCommand; }
            set
            {
                if (Equals(_openSearchCommand, value))
                {
                    return;
                }
                _openSearchCommand = value;
                RaisePropertyChanged(nameof(OpenSearchCommand));
            }
        }

        private ICommand _updateListBySearchTextCommand;
        public ICommand UpdateListBySearchTextCommand
        {
            get { return _updateListBySearchTextCommand; }
            set
            {
                if (Equals(_updateListBySearchTextCommand, value))
                {
                    return;
                }
                _updateListBySearchTextCommand = value;
                RaisePropertyChanged(nameof(UpdateListBySearchTextCommand));
            }
        }

        /// <summary>
        /// Category name shown for the active tab, written by the scroll updates and by the
        /// category picker. The ordinal comparison means only an exact text change raises a
        /// notification.
        /// </summary>
        private string _selectedCategory;
        public string SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                if (string.Equals(_selectedCategory, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectedCategory = value;

                RaisePropertyChanged(nameof(SelectedCategory));
            }
        }


        /// <summary>
        /// Flat lists built by SetProductGroup and SetService. The *ItemCategoryList lists map a
        /// flat item position to its category: each group adds two entries, then one per item. For
        /// example, groups Food (2 items) and Drinks (1 item) give Food, Food, Food, Food, Drinks,
        /// Drinks, Drinks, so index 4 gives Drinks.
        /// </summary>
        List<ProductViewModel> FullProductList = new List<ProductViewModel>();
        List<string> ProductItemCategoryList = new List<string>();
        List<string> ServiceItemCategoryList = new List<string>();
        List<ProductViewModel> FullServiceList = new List<ProductViewModel>();

        /// <summary>
        /// Cleared by RefreshAsync once the reload finishes, so a view bound to it stops showing
        /// the refresh state.
        /// </summary>
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;

                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        private ProductViewModel _selectedProduct;
        public ProductViewModel SelectedProduct
        {
            get { return _selectedProduct; }
            set
            {
                if (Equals(_selectedProduct, value))
                {
                    return;
                }

                _selectedProduct = value;

                RaisePropertyChanged(nameof(SelectedProduct));
            }
        }

        private ProductViewModel _selectedService;
        public ProductViewModel SelectedService
        {
            get { return _selectedService; }
            set
            {
                if (Equals(_selectedService, value))
                {
                    return;
                }

                _selectedService = value;

                RaisePropertyChanged(nameof(SelectedService));
            }
        }

        /// <summary>
        /// Cart item count as text, taken from the saved cart on each appearance.
        /// </summary>
        private string _totalCartItems;
        public string TotalCartItems
        {
            get { return _totalCartItems; }
            set
            {
                if (string.Equals(_totalCartItems, value, StringComparison.Ordinal))
                {
                    return;
                }

                _totalCartItems = value;

                RaisePropertyChanged(nameof(TotalCartItems));
            }
        }

        /// <summary>
        /// True only while the saved cart holds at least one item; recomputed on each appearance.
        /// </summary>
        private bool _cartButtonVisibility;
        public bool CartButtonVisibility
        {
            get { return _cartButtonVisibility; }
            set
            {
                if (_cartButtonVisibility == value)
                {
                    return;
                }

                _cartButtonVisibility = value;

                RaisePropertyChanged(nameof(CartButtonVisibility));
            }
        }

        private ICommand _viewCartCommand;
        public ICommand ViewCartCommand
        {
            get { return _viewCartCommand; }
            set
            {
                if (Equals(_viewCartCommand, value))
                {
                    return;
                }
                _viewCartCommand = value;
                RaisePropertyChanged(nameof(ViewCartCommand));
            }
        }

        /// <summary>
        /// Turned on when the settings contain "Order_Product". Nothing in this class turns it back
        /// off.
        /// </summary>
        private bool _cartShow;
        public bool CartShow
        {
            get { return _cartShow; }
            set
            {
                if (_cartShow == value)
                {
                    return;
                }

                _cartShow = value;

                RaisePropertyChanged(nameof(CartShow));
            }
        }

        #region Navigation

        private int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex == value)
                {
                    return;
                }

                _selectedTabIndex = value;

                RaisePropertyChanged(nameof(SelectedTabIndex));
            }
        }
        #endregion

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchText = value;

                RaisePropertyChanged(nameof(SearchText));
            }
        }
        #endregion

        /// <summary>
        /// Group names in group order, offered as the options of the category picker in
        /// ShowCategoryList.
        /// </summary>
        public List<string> ProductCategory = new List<string>();
        public List<string> ServiceCategory = new List<string>();
        /// <summary>
        /// Saved cart, replaced from the store on each appearance. ViewCartAsync checks its count
        /// before opening the cart.
        /// </summary>
        private List<ShoppingCartViewModel> CartItems = new List<ShoppingCartViewModel>();
        /// <summary>
        /// Last index passed to UpdateProductSelectedCategory. It is stored even when the product
        /// tab is not the active one.
        /// </summary>
        public int firstProductIndex;

        public int firstServiceIndex;

        public BranchDetailsPageModel(ICompanyService companyService, ISecurityTokenDataStore securityTokenDataStore, IApplicationDataStore applicationDataStore)
        {
            _companyService = companyService;
            _securityTokenDataStore = securityTokenDataStore;
            _applicationDataStore = applicationDataStore;

            // Each command only forwards to its async method.
            SelectProductCommand = new Command(async () => await SelectProductAsync());
            SelectServiceCommand = new Command(async () => await SelectServiceAsync());
            SelectBranchCommand = new Command(async () => await SelectBranchAsync());
            ViewCartCommand = new Command(async () => await ViewCartAsync());
            RefreshCommand = new Command(async () => await RefreshAsync());
            ShowCategoryCommand = new Command(async () => await ShowCategoryList());
            OpenSearchCommand = new Command(async () => await OpenSearchAsync());
            UpdateListBySearchTextCommand = new Command(async () => await UpdateListBySearchText());
            // When RetailBookingPageModel sends "MESSENGER_OPEN_SERVICE", the tab view moves to
            // its last tab. The finalizer removes this subscription.
            MessagingCenter.Subscribe<RetailBookingPageModel>(this, "MESSENGER_OPEN_SERVICE", (sender) =>
            {
                // The tab view is touched on the main thread. SelectLast is skipped when TabIndex
                // already equals the last index of ItemSource.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var page = (BranchDetailsPage)CurrentPage;
                    if(page._tabView.TabIndex!= page._tabView.ItemSource.Count-1)
                    {
                        page._tabView.SelectLast();
                    }
                });
            });
        }

        /// <summary>
        /// Called by the view with the first visible position of the product list. It looks that
        /// position up in ProductItemCategoryList and acts only while the active tab's
        /// HeaderIconSize is 1.
        /// </summary>
        public void UpdateProductSelectedCategory(int firstItemIndex)
        {
            // Before SetProductGroup has run there is nothing to map, so the method does nothing.
            if (ProductItemCategoryList.Count <= 0) return;
            try
            {
                // The index is recorded before the tab check, so it is kept even when the service
                // tab is active.
                firstProductIndex = firstItemIndex;
                var page = (BranchDetailsPage)CurrentPage;
                var tabview = page._tabView;
                if (tabview.ItemSource[tabview.SelectedTabIndex].HeaderIconSize != 1)
                {
                    return;
                }
                // A blank category name maps to the literal "Others", the same name
                // SetProductGroup gives to items without a category.
                if (ProductItemCategoryList.Count >= firstItemIndex)
                {
                    var item = ProductItemCategoryList[firstItemIndex];

                    if (!string.IsNullOrEmpty(item))
                    {
                        SelectedCategory = item;
                    }
                    else
                    {
                        SelectedCategory = "Others";
                    }
                }


            }
            catch (Exception ex)
            {
                // Any exception in the lookup, such as an index at or beyond the list's end or a
                // current page that is not a BranchDetailsPage, falls back to the first category
                // in the list.
                if (ProductItemCategoryList.Count > 0)
                {
                    SelectedCategory = ProductItemCategoryList[0];
                }
            }
        }

        /// <summary>
        /// Service counterpart of UpdateProductSelectedCategory. It reads ServiceItemCategoryList,
        /// acts only when the active tab's HeaderIconSize is 2, and uses AppResources.Others for a
        /// blank name.
        /// </summary>
        public void UpdateServiceSelectedCategory(int firstItemIndex)
        {
            if (ServiceItemCategoryList.Count <= 0) return;
            try
            {
                firstServiceIndex = firstItemIndex;
                var page = (BranchDetailsPage)CurrentPage;
                var tabview = page._tabView;
                if (tabview.ItemSource[tabview.SelectedTabIndex].HeaderIconSize != 2)
                {
                    return;
                }
                if (ServiceItemCategoryList.Count >= firstItemIndex)
                {
                    var item = ServiceItemCategoryList[firstItemIndex];

                    if (!string.IsNullOrEmpty(item))
                    {
                        SelectedCategory = item;
                    }
                    else
                    {
                        SelectedCategory = AppResources.Others;
                    }
                }

            }
            catch (Exception ex)
            {
                // Same fallback as for products: the first service category is used.
                if (ServiceItemCategoryList.Count > 0)
                {
                    SelectedCategory = ServiceItemCategoryList[0];
                }
            }
        }
        #endregion

        /// <summary>
        /// Pull-to-refresh handler. It reloads the catalogue even when groups already exist, unlike
        /// ViewIsAppearing.
        /// </summary>
        private async Task RefreshAsync()
        {
            //Get Service
            await GetAllProductServices();
            IsRefreshing = false;
        }

        /// <summary>
        /// Opens the shopping cart in a new navigation stack. The user must be signed in and the
        /// saved cart must hold at least one item.
        /// </summary>
        private async Task ViewCartAsync()
        {
            //check login token
            var user = await _securityTokenDataStore.GetUserSubAsync();
            // An empty user subject is treated as a guest. Accepting the prompt sends the user to
            // login; either answer ends the method without opening the cart.
            if (string.IsNullOrEmpty(user))
            {
                var answer = await Application.Current.MainPage.DisplayAlert(AppResources.LoginRequired, AppResources.LoginToCont, AppResources.OK, AppResources.NotNow);
                if (answer)
                {
                    Utils.GoLoginFromGuest();
                    return;
                }

                return;
            }

            // CartItems is the copy loaded at the last appearance, not a fresh read from the
            // store.
            if (CartItems.Count <= 0)
            {
                await CurrentPage.DisplayAlert(AppResources.Empty, AppResources.NoItemCart, AppResources.OK);
                return;
            }

            //ShowDetail
            await CoreMethods.PushPageModelWithNewNavigation<ShoppingCartPageModel>();
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes this instance. It removes the message
        /// subscription made in the constructor.
        /// </summary>
        ~BranchDetailsPageModel()
        {
            MessagingCenter.Unsubscribe<RetailBookingPageModel>(this, "MESSENGER_OPEN_SERVICE");

        }

        /// <summary>
        /// Clearing both group collections makes ViewIsAppearing reload the catalogue when this
        /// page shows again after a branch is chosen.
        /// </summary>
        private async Task SelectBranchAsync()
        {
            ProductGroups.Clear();
            ServiceGroups.Clear();
            await CoreMethods.PushPageModel<BranchListPageModel>();
        }

        private async Task SelectServiceAsync()
        {
            if (SelectedService == null)
                return;
            // The selected service opens in a new navigation stack and receives the service as its
            // init data.
            await CoreMethods.PushPageModelWithNewNavigation<ProductDetailPageModel>(SelectedService);
            // Resetting to null lets a later tap on the same item count as a change and select it
            // again.
            SelectedService = null;
        }

        private async Task SelectProductAsync()
        {
            if (SelectedProduct == null)
                return;
            await CoreMethods.PushPageModelWithNewNavigation<ProductDetailPageModel>(SelectedProduct);
            SelectedProduct = null;
        }

        /// <summary>
        /// Takes the initial branch only when the argument is a ShopViewModel; any other value
        /// leaves ShopModel unchanged.
        /// </summary>
        public override void Init(object shopModel)
        {
            if (shopModel != null && shopModel is ShopViewModel)
            {
                ShopModel = (ShopViewModel)shopModel;
            }
        }

        /// <summary>
        /// On appearing, checks whether the top modal stack holds an AppointmentConfirmationPage
        /// whose page model uses the pelnoRix payment method. If so, it calls RequeryPelnorix on
        /// that model.
        /// </summary>
        private void CheckOtherPageAppearing()
        {
            if (CurrentPage.Navigation.ModalStack.LastOrDefault() is NavigationPage lastNavigationPage)
                if (lastNavigationPage.CurrentPage is AppointmentConfirmationPage appointmentConfirmationPage)
                {
                    if (appointmentConfirmationPage.BindingContext as AppointmentConfirmationPageModel is AppointmentConfirmationPageModel model)
                    {
                        if (model.CurrentPaymentMethod != null && model.CurrentPaymentMethod.PaymentMethodEnum == PaymentMethodEnum.pelnoRix)
                        {
                            // Once norveVo88RequeryAttempt exceeds 1, no further requery is
                            // started from here.
                            if (model.norveVo88RequeryAttempt > 1)
                            {
                                return;
                            }

                            model.RequeryPelnorix();
                        }
                    }
                }
        }

        /// <summary>
        /// Order of steps: the modal check, the settings, the stored branch, a catalogue load if
        /// the groups are empty, the cart flag, then the cart count. The branch must be read before
        /// the load, because GetAllProductServices uses ShopModel.BranchId.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            CheckOtherPageAppearing();
            var modules = await _applicationDataStore.GetSettings();


            //Get Branch
            ShopModel = await _securityTokenDataStore.GetBranchInfo();

            //Get Service
            if (ProductGroups.Count == 0 && ServiceGroups.Count == 0)
            {
                await GetAllProductServices();
            }

            if (modules.Contains("Order_Product"))
            {
                CartShow = true;
            }


            // Get the cart items 
            CartItems = await _securityTokenDataStore.GetShoppingCartItem();
            TotalCartItems = CartItems.Count.ToString();
            if (CartItems.Count > 0)
            {
                CartButtonVisibility = true;
            }
            else
            {
                CartButtonVisibility = false;
            }
        }


        /// <summary>
        /// Shows an action sheet of the active tab's categories, then scrolls that tab's collection
        /// view to the first item of the chosen group.
        /// </summary>
        private async Task ShowCategoryList()
        {
            try
            {
                var cancelButton = AppResources.Cancel;
                var answer = "";
                var page = (BranchDetailsPage)CurrentPage;
                // A HeaderIconSize of 1 selects the product categories; any other tab uses the
                // service categories.
                if (page._tabView.ItemSource[page._tabView.SelectedTabIndex].HeaderIconSize == 1)
                {
                    answer = await CurrentPage.DisplayActionSheet(AppResources.ChooseCat, cancelButton, answer, ProductCategory.ToArray());
                    // Cancel or an empty answer leaves SelectedCategory unchanged.
                    if (answer != cancelButton)
                    {
                        if (!string.IsNullOrEmpty(answer))
                        {
                            SelectedCategory = answer;
                            // Scrolling runs on the main thread and targets the first item of the
                            // group whose Category matches the chosen name.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ProductCategory.FindIndex(x => x == SelectedCategory);
                                page._ProductCollectionView.Focus();
                                var group = ProductGroups.FirstOrDefault(x => x.Category == SelectedCategory);
                                var item = group.FirstOrDefault();
                                page._ProductCollectionView.ScrollTo(item, group);
                            });
                        }
                    }
                }
                else
                {
                    answer = await CurrentPage.DisplayActionSheet(AppResources.ChooseCat, cancelButton, answer, ServiceCategory.ToArray());
                    if (answer != cancelButton)
                    {
                        if (!string.IsNullOrEmpty(answer))
                        {
                            SelectedCategory = answer;
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ServiceCategory.FindIndex(x => x == SelectedCategory);
                                // The services collection view is accessed with null checks, so
                                // nothing happens if it is absent.
                                page._ServicesCollectionView?.Focus();
                                var group = ServiceGroups.FirstOrDefault(x => x.Category == SelectedCategory);
                                var item = group.FirstOrDefault();
                                page._ServicesCollectionView?.ScrollTo(item, group);
                            });
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Sends the user to the branch list when no branch is stored, passing true to
        /// PushPageModel.
        /// </summary>
        public async Task CheckBranchSelected()
        {
            if (await _securityTokenDataStore.GetBranchInfo() == null)
            {
                await CoreMethods.PushPageModel<BranchListPageModel>(true);
                return;
            }
        }

        /// <summary>
        /// Rebuilds every product structure from a list of products: the groups, the picker names,
        /// the flat product list and the position-to-category list. The old contents are cleared
        /// first, so a repeated call does not append.
        /// </summary>
        private void SetProductGroup(List<ProductViewModel> products)
        {
            //Clear in full page List
            if (ProductGroups?.Count > 0)
            {
                ProductGroups.Clear();
            }

            if (ProductCategory?.Count > 0)
            {
                ProductCategory.Clear();
            }

            if (FullProductList?.Count > 0)
            {
                FullProductList.Clear();
            }

            if (ProductItemCategoryList.Count > 0)
            {
                ProductItemCategoryList.Clear();
            }


            // GroupBy keeps the order in which each category first appears, so group and picker
            // order follow the incoming list. A missing category or name gives a null key, which
            // is shown as "Others".
            var groups = products.GroupBy(x => x.Category?.Name).ToList();
            var productList = new ObservableCollection<ProductGroupViewModel>();

            foreach (var item in groups)
            {
                var name = "Others";
                if (item.Key != null)
                {
                    name = item.Key;
                }

                productList.Add(new ProductGroupViewModel(name, item.ToList()));

                ProductCategory.Add(name);
            }

            // Assigning a new collection raises one ProductGroups change instead of one change per
            // group added.
            ProductGroups = productList;

            // Each group adds its name twice before one entry per item. That keeps
            // ProductItemCategoryList aligned with the positions passed to
            // UpdateProductSelectedCategory, as in the Food/Drinks example on the field.
            foreach (var productGroupViewModel in ProductGroups.Select(x => x))
            {
                ProductItemCategoryList.Add(productGroupViewModel.Category);
                ProductItemCategoryList.Add(productGroupViewModel.Category);

                foreach (var productViewModel in productGroupViewModel)
                {
                    FullProductList.Add(productViewModel);
                    ProductItemCategoryList.Add(productGroupViewModel.Category);
                }
            }

            // Only on iOS is the selected category set straight away from position 0.
            if (Device.RuntimePlatform == Device.iOS)
            {
                UpdateProductSelectedCategory(0);
            }
        }



        /// <summary>
        /// Service counterpart of SetProductGroup. It builds ServiceGroups, ServiceCategory,
        /// FullServiceList and ServiceItemCategoryList in the same layout.
        /// </summary>
        private void SetService(List<ProductViewModel> services)
        {
            //Clear in full page List
            if (ServiceGroups?.Count > 0)
            {
                ServiceGroups.Clear();
            }

            if (ServiceCategory?.Count > 0)
            {
                ServiceCategory.Clear();
            }

            if (FullServiceList?.Count > 0)
            {
                FullServiceList.Clear();
            }

            if (ServiceItemCategoryList.Count > 0)
            {
                ServiceItemCategoryList.Clear();
            }
            var groups = services.GroupBy(x => x.Category?.Name).ToList();
            var serviceList = new ObservableCollection<ProductGroupViewModel>();

            foreach (var item in groups)
            {
                var name = "Others";
                if (item.Key != null)
                {
                    name = item.Key;
                }

                serviceList.Add(new ProductGroupViewModel(name, item.ToList()));

                ServiceCategory.Add(name);
            }

            ServiceGroups = serviceList;

            foreach (var serviceGroupViewModel in ServiceGroups.Select(x => x))
            {
                ServiceItemCategoryList.Add(serviceGroupViewModel.Category);
                ServiceItemCategoryList.Add(serviceGroupViewModel.Category);

                foreach (var serviceViewModel in serviceGroupViewModel)
                {
                    ServiceItemCategoryList.Add(serviceGroupViewModel.Category);
                    FullServiceList.Add(serviceViewModel);
                }
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                UpdateServiceSelectedCategory(0);
            }
        }

        /// <summary>
        /// Loads the stored branch's catalogue and splits it into products and services. It does
        /// nothing without a branch id.
        /// </summary>
        private async Task GetAllProductServices()
        {
            if (string.IsNullOrEmpty(ShopModel?.BranchId))
                return;
            // BranchId must parse as an int; otherwise int.Parse throws.
            var branchId = int.Parse(ShopModel.BranchId);
            var result = await _companyService.GetBranchProductAndService(branchId);

            // An empty result returns early, so the previously shown groups and lists stay as they
            // are.
            if (result.Count == 0)
                return;

            var products = new List<ProductViewModel>();
            var services = new List<ProductViewModel>();
            //Convert Services
            foreach (var item in result)
            {
                var model = new ProductViewModel();
                model.Id = item.Id;
                model.Name = item.Name;

                model.FullDescription = item.FullDesc;
                // With no image URLs, FirstOrDefault gives null and the concatenation yields the
                // photo domain alone. The loop then adds nothing to ImageUrlList.
                model.ImageUrl = Utils.GetPhotoDomain() + item.ImageUrls.FirstOrDefault();
                foreach (var image in item.ImageUrls)
                {
                    model.ImageUrlList.Add(Utils.GetPhotoDomain() + image);
                }

                model.SellingPrice = item.SellingPrice;
                model.DisplayPrice = item.SellingPrice;
                // A price that formats as "0.00" gets a blank DisplayPrice. A blank price later
                // turns off both price flags.
                if (Utils.GetMoneyValueOnly(item.SellingPrice) == "0.00")
                {
                    model.DisplayPrice ="";
                }
                model.OriginalPrice = item.OriginalPrice;
                // Rating is fixed at 5 for every item rather than read from the catalogue.
                model.Rating = 5;
                model.IsTaxFree = item.IsTaxFree;
                model.ShortDescription = item.ShortDesc;
                model.ProductType = item.ProductType;
                model.IsOriginalPriceShow = item.IsOriginalPriceShow;
                // The promotion price shows exactly when the original price does not, unless the
                // blank-price rule below turns both off.
                model.IsPromotionPriceShow = !item.IsOriginalPriceShow;


                model.Weight = item.Weight;
                model.Width = item.Width;
                model.Height = item.Height;
                model.Length = item.Length;
                model.CompanyBranchId = item.CompanyBranchId;
                if (model.DisplayPrice == "")
                {
                    model.IsOriginalPriceShow = false;
                    model.IsPromotionPriceShow = false;
                }

                model.DurationInMinute = item.DurationInMinute;
                model.UnitType = item.UnitType;
                //Contact
                foreach (var contact in item.Contacts)
                {
                    var contactModel = new ContactViewModel();
                    contactModel.ContactType = contact.ContactType;
                    contactModel.Display = contact.Display;
                    contactModel.Url = contact.Url;
                    model.Contacts.Add(contactModel);
                }

                // Category is set only when the item has one. A null Category groups under
                // "Others".
                if (item.ProductCategoty != null)
                {
                    //ProductCategory
                    var productCategory = new ProductCategoryViewModel();

                    productCategory.Code = item.ProductCategoty.Code;
                    productCategory.DisplayOrder = item.ProductCategoty.DisplayOrder;
                    productCategory.Id = item.ProductCategoty.Id;
                    productCategory.Name = item.ProductCategoty.Name;
                    model.Category = productCategory;
                }

                // NormalProduct goes to products; ServiceProduct and Reservation go to services.
                // Items of any other type are dropped.
                if (item.ProductType == ProductType.NormalProduct)
                {
                    products.Add(model);
                }
                else if (item.ProductType == ProductType.ServiceProduct ||
                         item.ProductType == ProductType.Reservation)
                {
                    services.Add(model);
                }
            }
            // Products are grouped first, then services. Each call replaces only its own tab's
            // structures.
            SetProductGroup(products);
            SetService(services);

        }



    }
}
