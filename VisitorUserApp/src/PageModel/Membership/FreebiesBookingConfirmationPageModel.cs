/*
 * Shows the freebies in a transaction and submits a claim for them to a chosen delivery address.
 * Init stores the TransactionViewModel passed in. Each time the view appears, the last delivery
 * address is read from the security token data store into SelectedDeliveryAddress and
 * LocationName, and then one grid row per freebie is built into the page's _productLayout.
 * SelectLocationCommand opens the address picker. FinalizeOrderCommand needs an address and a
 * confirmation, then sends the address id and freebie ids to the membership service and either
 * opens the success page or shows an error.
 */
using System;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Page.Membership;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Membership;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;
using VisitorUserApp.DTO.Membership;

namespace VisitorUserApp.PageModel.Membership
{
    public class FreebiesBookingConfirmationPageModel : BasePageModel
    {
        readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IMembershipService _memebershipService;

        #region Get/Set Transaction
        private TransactionViewModel _transaction;
        public TransactionViewModel Transaction
        {
            get => _transaction;
            set
            {
                if (Equals(_transaction, value)) return;
                _transaction = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        

        #region Get/Set SelectLocationCommand
        private ICommand _selectLocationCommand;
        public ICommand SelectLocationCommand
        {
            get => _selectLocationCommand;
            set
            {
                if (Equals(_selectLocationCommand, value)) return;
                _selectLocationCommand = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Get/Set FinalizeOrderCommand
        private ICommand _finalizeOrderCommand;
        public ICommand FinalizeOrderCommand
        {
            get => _finalizeOrderCommand;
            set
            {
                if (Equals(_finalizeOrderCommand, value)) return;
                _finalizeOrderCommand = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Get/Set LocationName
        /// <summary>
        /// Starts as the localized "select delivery address" prompt and is replaced only when a
        /// stored address is found.
        /// </summary>
        private string _locationName = AppResources.SelectDeliveryAddress;
        public string LocationName
        {
            get => _locationName;
            set
            {
                if (string.Equals(_locationName, value)) return;
                _locationName = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Get/Set SelectedDeliveryAddress
        /// <summary>
        /// Set only by SetLocationName; null means no address is stored, and FinalizeOrderAsync
        /// stops with an alert in that case.
        /// </summary>
        UserAddressViewModel SelectedDeliveryAddress;
        #endregion

        #region Get/Set Remarks
        private string _remarks;
        public string Remarks
        {
            get => _remarks;
            set
            {
                if (string.Equals(_remarks, value)) return;
                _remarks = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        public FreebiesBookingConfirmationPageModel(ISecurityTokenDataStore securityTokenDataStore,
            IMembershipService memebershipService
            )
        {
            _memebershipService = memebershipService;

            _securityTokenDataStore = securityTokenDataStore;

            SelectLocationCommand = new Command(async () => await SelectLocationAsync());
            FinalizeOrderCommand = new Command(async () => await FinalizeOrderAsync());
        }

        

        /// <summary>
        /// Only a TransactionViewModel is taken; null or any other type leaves Transaction as it
        /// was.
        /// </summary>
        public override void Init(object transaction)
        {
            if (transaction != null && transaction is TransactionViewModel)
            {
                Transaction = transaction as TransactionViewModel;
            }

            
        }

        /// <summary>
        /// The address is awaited before the freebie rows are rebuilt, and both run again on every
        /// appearance, so returning from the address picker picks up the newly stored address.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await SetLocationName();
            BuildServiceSelected();
        }

        private async System.Threading.Tasks.Task FinalizeOrderAsync()
        {
            // This check comes before the PressEnabled guard, so the early exit never leaves
            // PressEnabled false.
            if (SelectedDeliveryAddress == null)
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, "Please select a delivery address", AppResources.OK);
                return;
            }
            // PressEnabled blocks a second tap while the confirmation dialog and the claim call
            // are in progress; it is set back below whatever the user answers.
            if (!PressEnabled) return;
            PressEnabled = false;

            // The accept button is "Checkout", so true means the user chose to go on and false
            // means "Cancel".
            if (await CurrentPage.DisplayAlert(AppResources.Confirm, "Do you wish to proceed?", "Checkout", "Cancel"))
            {
                var claimFreebie = new ClaimFreebieDTO();
                claimFreebie.UserAddressId = SelectedDeliveryAddress.Id;
                // Each freebie adds its own Id, so two entries with the same Id are sent twice.
                foreach (var item in Transaction.CheckOutFreebiesProducts)
                {
                    claimFreebie.FreebieIds.Add(item.Id);
                }
                
                // The service reports success as a bool; false shows the generic error and keeps
                // the user on this page.
                var orderResult = await _memebershipService.ClaimFreebie(claimFreebie);
                if (orderResult)
                {
                    await CoreMethods.PushPageModel<SuccessFreebiesBookingPageModel>();
                }
                else
                {
                    await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.SomethingWentWrong, AppResources.OK);

                }
                
            }
            // Reached after a cancel, a failed claim, or once the success page push has completed.
            PressEnabled = true;
        }

        /// <summary>
        /// Does nothing unless CurrentPage is a FreebiesBookingConfirmationPage. Clearing first
        /// keeps repeated appearances from stacking duplicate rows.
        /// </summary>
        public void BuildServiceSelected()
        {
            var p = this.CurrentPage as FreebiesBookingConfirmationPage;
            if (p == null) return;

            p._productLayout.Children.Clear();

            foreach (var item in Transaction.CheckOutFreebiesProducts)
            {
                Grid g = BuildSingleServiceUI(item);
                p._productLayout.Children.Add(g);
            }
        }

        /// <summary>
        /// Two-column grid: an auto-width column holds an 18x18 bordered frame showing the fixed
        /// text "1", and a star column holds the freebie name, so the name takes the remaining
        /// width.
        /// </summary>
        public Grid BuildSingleServiceUI(FreebiesViewModel vm)
        {
            var grid = new Grid();
            grid.Padding = 10;
            grid.BackgroundColor = Utils.GetMyGridColor();
            grid.ColumnDefinitions = new ColumnDefinitionCollection();
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });



            var f = new Frame();
            f.BackgroundColor = Color.Transparent;
            f.Padding = 3;
            f.BorderColor = Utils.GetMyButtonColor();
            f.VerticalOptions = LayoutOptions.Center;
            f.HorizontalOptions = LayoutOptions.Center;
            f.HeightRequest = 18;
            f.WidthRequest = 18;
            // The frame shadow is turned on only on Android.
            f.HasShadow = Device.RuntimePlatform == Device.Android;
            var l = new Label();
            l.Text = "1";
            l.TextColor = Utils.GetMyButtonColor();
            l.HorizontalOptions = LayoutOptions.Center;
            l.VerticalOptions = LayoutOptions.Center;

            f.Content = l;


            var dalvorixLabel = new Label();
            dalvorixLabel.Text = vm.Name;
            dalvorixLabel.TextColor = Utils.GetMyButtonColor();
            dalvorixLabel.FontFamily = "RegularSFProDisplay";
            dalvorixLabel.FontSize = 15;
            dalvorixLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            dalvorixLabel.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;



            // Children.Add(view, column, row) puts the badge in column 0 and the name in column 1,
            // both in row 0.
            grid.Children.Add(f, 0, 0);
            grid.Children.Add(dalvorixLabel, 1, 0);

            return grid;
        }


        /// <summary>
        /// PressEnabled is reset once the push completes, not when the picker page closes.
        /// </summary>
        private async System.Threading.Tasks.Task SelectLocationAsync()
        {
            if (!PressEnabled) return;
            PressEnabled = false;

            await CoreMethods.PushPageModel<SelectDeliveryAddressPageModel>(true);
            PressEnabled = true;
        }

        /// <summary>
        /// If nothing is stored, SelectedDeliveryAddress becomes null but LocationName keeps
        /// whatever text it already had.
        /// </summary>
        private async System.Threading.Tasks.Task SetLocationName()
        {
            SelectedDeliveryAddress = await _securityTokenDataStore.GetLastDeliveryAddress();
            if (SelectedDeliveryAddress != null)
            {
                LocationName = SelectedDeliveryAddress.Label;
            }
        }
    }
}
