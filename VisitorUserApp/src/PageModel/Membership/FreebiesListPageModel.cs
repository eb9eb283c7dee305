/*
 * Lets the member pick a set number of freebies after a membership purchase, then moves on to
 * confirmation. Init takes the required count from the MembershipViewModel. Each appearance strips
 * the benefits and payment-success pages from the navigation stacks, loads the freebie catalogue
 * from the membership service if nothing is loaded yet, and refreshes the "n/m selected" text.
 * Tapping an item copies the required count and the item onto the shared Transaction and pushes
 * the details page, which edits Transaction.CheckOutFreebiesProducts and returns the transaction
 * through ReverseInit. Confirmation is allowed only once the chosen count reaches the required
 * count, and the shared PressEnabled flag keeps the fetch and the item tap from starting while
 * another guarded action is in progress.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Membership;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Membership;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Membership
{
    public class FreebiesListPageModel : BasePageModel
    {
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IMembershipService _memebershipService;

        /// <summary>
        /// Unsorted working list that the fetch fills; the bound Freebies collection is built from
        /// it, and its count tells ViewIsAppearing whether a fetch is still needed.
        /// </summary>
        private IList<FreebiesViewModel> _freebiesSource = new List<FreebiesViewModel>();
        private IList<FreebiesViewModel> FreebiesSource
        {
            get => _freebiesSource;
            set
            {
                if (Equals(FreebiesSource, value))
                    return;
                _freebiesSource = value;
                RaisePropertyChanged(nameof(FreebiesSource));
            }
        }

        /// <summary>
        /// Replaced with a new collection on each fetch rather than edited in place, so the binding
        /// updates through the property change.
        /// </summary>
        private ObservableCollection<FreebiesViewModel> _freebies;
        public ObservableCollection<FreebiesViewModel> Freebies
        {
            get => _freebies;
            private set
            {
                if (Equals(Freebies, value))
                    return;
                _freebies = value;
                RaisePropertyChanged(nameof(Freebies));
            }
        }

        private ICommand _getFreebiesCommand;
        public ICommand GetFreebiesCommand
        {
            get => _getFreebiesCommand;
            set
            {
                if (Equals(_getFreebiesCommand, value))
                    return;
                _getFreebiesCommand = value;
                RaisePropertyChanged(nameof(GetFreebiesCommand));
            }
        }
        private ICommand _selectFreebieCommand;
        public ICommand SelectFreebieCommand
        {
            get => _selectFreebieCommand;
            set
            {
                if (Equals(_selectFreebieCommand, value))
                    return;
                _selectFreebieCommand = value;
                RaisePropertyChanged(nameof(SelectFreebieCommand));
            }
        }
        private ICommand _goConfirmPageCommand;
        public ICommand GoConfirmPageCommand
        {
            get => _goConfirmPageCommand;
            set
            {
                if (Equals(_goConfirmPageCommand, value))
                    return;
                _goConfirmPageCommand = value;
                RaisePropertyChanged(nameof(GoConfirmPageCommand));
            }
        }
        private ICommand _backHomePageCommand;
        public ICommand BackHomePageCommand
        {
            get => _backHomePageCommand;
            set
            {
                if (Equals(_backHomePageCommand, value))
                    return;
                _backHomePageCommand = value;
                RaisePropertyChanged(nameof(BackHomePageCommand));
            }
        }

        private FreebiesViewModel _selectedFreebie;
        public FreebiesViewModel SelectedFreebie
        {
            get => _selectedFreebie;
            set
            {
                if (Equals(_selectedFreebie, value))
                    return;
                _selectedFreebie = value;
                RaisePropertyChanged(nameof(SelectedFreebie));
            }
        }

        /// <summary>
        /// One transaction object carries the required count, the tapped item and the chosen items
        /// between this page and the details page.
        /// </summary>
        private TransactionViewModel _transaction = new TransactionViewModel();
        public TransactionViewModel Transaction
        {
            get => _transaction;
            set
            {
                if (Equals(_transaction, value))
                    return;
                _transaction = value;
                RaisePropertyChanged(nameof(Transaction));
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                    return;
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Mirrors the number of chosen items; GoConfirmPageAsync compares it against
        /// QuantityRequired.
        /// </summary>
        private int _selectedQuantity;
        public int SelectedQuantity
        {
            get => _selectedQuantity;
            set
            {
                if (_selectedQuantity == value)
                    return;
                _selectedQuantity = value;
                RaisePropertyChanged(nameof(SelectedQuantity));
            }
        }

        /// <summary>
        /// Comes from the MembershipViewModel passed to Init and stays 0 if Init gets anything
        /// else. In that case confirmation is never blocked, and the details page refuses every add
        /// because a count of 0 or more always meets the limit.
        /// </summary>
        private int _quantityRequired;
        public int QuantityRequired
        {
            get => _quantityRequired;
            set
            {
                if (_quantityRequired == value)
                    return;
                _quantityRequired = value;
                RaisePropertyChanged(nameof(QuantityRequired));
            }
        }

        private string _selectedQuantityText;
        public string SelectedQuantityText
        {
            get => _selectedQuantityText;
            set
            {
                if (string.Equals(_selectedQuantityText, value, StringComparison.Ordinal))
                    return;
                _selectedQuantityText = value;
                RaisePropertyChanged(nameof(SelectedQuantityText));
            }
        }

        private string _selectButtonText;
        public string SelectButtonText
        {
            get => _selectButtonText;
            set
            {
                if (string.Equals(_selectButtonText, value, StringComparison.Ordinal))
                    return;
                _selectButtonText = value;
                RaisePropertyChanged(nameof(SelectButtonText));
            }
        }

        /// <summary>
        /// Stores the token store, which BackHomePageAsync uses to look up the staff id, and the
        /// membership service, which supplies the catalogue.
        /// </summary>
        public FreebiesListPageModel(
            ISecurityTokenDataStore securityTokenDataStore,
            IMembershipService memebershipService
            )
        {
            _memebershipService = memebershipService;
            _securityTokenDataStore = securityTokenDataStore;
            FreebiesSource = new List<FreebiesViewModel>();
            GetFreebiesCommand = new Command(async () => await GetFreebiesAsync());
            SelectFreebieCommand = new Command(async () => await SelectFreebieAsync());
            GoConfirmPageCommand = new Command(async () => await GoConfirmPageAsync());
            BackHomePageCommand = new Command(async () => await BackHomePageAsync());
        }

        public override void Init(object membership)
        {
            if (membership != null && membership is MembershipViewModel)
            {
                MembershipViewModel membershipViewModel = membership as MembershipViewModel;
                // The quantity of the purchased membership sets how many freebies must be chosen.
                QuantityRequired = membershipViewModel.Quantity;
            }
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Runs first so the stacks are trimmed before any await below yields.
            RemovePreviousPage();
            // Loads the catalogue only while the working list is empty, so returning from the
            // details page does not fetch it again.
            if (FreebiesSource.Count <= 0)
            {
                await GetFreebiesAsync();
            }
            // Also runs after a return from the details page, alongside ReverseInit, so the count
            // reflects any add or remove made there.
            UpdateQuantitySelected();
        }

        async Task BackHomePageAsync()
        {
            // The navigation runs on the UI thread; BeginInvokeOnMainThread queues the work and
            // returns at once, so the returned task completes before the navigation does.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Clears the pushed pages without animation first, then closes the modal
                // navigation that hosts this flow.
                await CoreMethods.PopToRoot(false);
                await CoreMethods.PopModalNavigationService(true);
                var staffId = await _securityTokenDataStore.GetStaffIdAsync();
                // With no staff id stored, the app's tabbed root is switched to the settings tab
                // instead of leaving the user on the tab they came from.
                if (string.IsNullOrWhiteSpace(staffId))
                {
                    var currentPage = Application.Current.MainPage;
                    if (currentPage is FreshTabbedNavigationContainer tabbedContainer)
                    {
                        await tabbedContainer?.SwitchSelectedRootPageModel<Settings.SettingsPageModel>();

                        if (tabbedContainer.CurrentPage is NavigationPage navigationPage)
                        {
                            if (navigationPage.CurrentPage is Page.Settings.SettingsPage settingsPage)
                            {
                                var pageModel = settingsPage.BindingContext;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Drops the VIP benefits page and the payment-success page so that going back from this
        /// list does not return to the purchase flow. The removal runs against both the navigation
        /// of the first page in the stack and this page's own navigation.
        /// </summary>
        private void RemovePreviousPage()
        {
            IReadOnlyList<Xamarin.Forms.Page> navigationStack = CurrentPage.Navigation.NavigationStack;
            INavigation navigation = CurrentPage.Navigation;
            Xamarin.Forms.Page firstPage = navigationStack.FirstOrDefault();
            INavigation firstNavigation = firstPage.Navigation;
            // Only the first matching page is removed from each stack, and the Any check keeps
            // RemovePage from receiving a null from FirstOrDefault.
            if (firstNavigation.NavigationStack.Any(x => x is Page.Membership.VIPBenefitsPage))
            {
                firstNavigation.RemovePage(firstNavigation.NavigationStack.FirstOrDefault(x => x is Page.Membership.VIPBenefitsPage));
            }
            if (firstNavigation.NavigationStack.Any(x => x is Page.Membership.MembershipPaymentSuccessfulPage))
            {
                firstNavigation.RemovePage(firstNavigation.NavigationStack.FirstOrDefault(x => x is Page.Membership.MembershipPaymentSuccessfulPage));
            }
            // Reads the current page's stack again after the removals above so it reflects their
            // effect.
            navigationStack = navigation.NavigationStack;
            if (navigationStack.Any(x => x is Page.Membership.VIPBenefitsPage))
            {
                navigation.RemovePage(navigationStack.FirstOrDefault(x => x is Page.Membership.VIPBenefitsPage));
            }
            if (navigationStack.Any(x => x is Page.Membership.MembershipPaymentSuccessfulPage))
            {
                navigation.RemovePage(navigationStack.FirstOrDefault(x => x is Page.Membership.MembershipPaymentSuccessfulPage));
            }
        }

        async Task GoConfirmPageAsync()
        {
            // For example, with QuantityRequired 3 and two freebies chosen, an alert asks for 3
            // items and no navigation happens.
            if (SelectedQuantity < QuantityRequired)
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, $"Please select {QuantityRequired} item(s)", "OK");
                return;
            }
            // Passes the same Transaction, which now holds the chosen freebies, to the
            // confirmation page.
            await CoreMethods.PushPageModel<FreebiesBookingConfirmationPageModel>(Transaction);
        }

        async Task SelectFreebieAsync()
        {
            // PressEnabled stops a second tap from pushing another details page while the first
            // push is in progress.
            if (!PressEnabled) return;
            if (SelectedFreebie == null) return;
            PressEnabled = false;
            // Copies the required count onto the transaction because the details page enforces the
            // limit from Transaction.RequiredQuantity.
            Transaction.RequiredQuantity = QuantityRequired;
            Transaction.SelectedFreebiesProduct = SelectedFreebie;
            await CoreMethods.PushPageModel<FreebiesDetailsPageModel>(Transaction);
            // Clears the selection after the push completes, so a later tap on the same item is a
            // real change instead of being ignored by the setter's equality check.
            SelectedFreebie = null;
            PressEnabled = true;
        }

        async Task GetFreebiesAsync()
        {
            // Returns early while another guarded action holds PressEnabled.
            if (!PressEnabled) return;
            PressEnabled = false;
            try
            {
                // Clearing first keeps a refresh from duplicating items already loaded.
                FreebiesSource.Clear();
                var list = await _memebershipService.GetFreebieProduct();
                foreach (MembershipFreebieDTO item in list)
                {
                    FreebiesViewModel freebies = new FreebiesViewModel();
                    freebies.Id = item.Id;
                    // Image paths from the service are relative, so each is prefixed with a fixed
                    // storage base address.
                    freebies.ImageUrl = $"https://storage.example/" + item.ImageUrl;
                    freebies.Name = item.Name;
                    freebies.ShortDesc = item.ShortDesc;
                    freebies.FullDesc = item.FullDesc;
                    FreebiesSource.Add(freebies);
                }
                // Sorts by name in descending order, so names A, C, B appear as C, B, A.
                Freebies = new ObservableCollection<FreebiesViewModel>(FreebiesSource.OrderByDescending(x => x.Name).ToList());
            }
            catch (Exception)
            {
                // A failed fetch leaves the list empty so the next appearance or refresh retries.
            }
            finally
            {
                PressEnabled = true;
                // Resets the pull-to-refresh indicator whether or not the fetch succeeded.
                IsRefreshing = false;
            }
        }

        void UpdateQuantitySelected()
        {
            // Counts the freebies the details page has added to the transaction.
            SelectedQuantity = Transaction.CheckOutFreebiesProducts.Count();
            // For example, 1 chosen of 3 required reads "1/3 selected".
            SelectedQuantityText = $"{SelectedQuantity}/{QuantityRequired} selected";
            SelectButtonText = $"Select {QuantityRequired} item(s)";
        }

        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            // Returned data other than a TransactionViewModel, including null, is ignored and the
            // current transaction is kept.
            TransactionViewModel transaction = returnedData as TransactionViewModel;
            if (transaction != null)
            {
                Transaction = transaction;
                UpdateQuantitySelected();
            }
        }
    }
}
