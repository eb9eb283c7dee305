/*
 * Shows the shopping cart, lets the user choose how the order is received (in-house delivery, self
 * pickup or dine-in), and passes an appointment built from the cart to the next booking step. Each
 * time the view appears, it reads the enabled receive methods from the application service and
 * preselects one when exactly one is enabled. It then loads the cart from the security token data
 * store, computes the total and copies each cart quantity onto its product; an empty cart closes
 * the page. The three Select methods keep the option flags exclusive and store the matching
 * FulfillmentMethod on Appointment. CheckoutAsync requires that method before it fills in staff
 * and products and opens either the date picker or the confirmation page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Page;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Menu
{
    public class ShoppingCartPageModel : BasePageModel
    {
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IApplicationService _applicationService;
        
        #region Commands

        private ICommand _checkoutCommand;
        public ICommand CheckoutCommand
        {
            get => _checkoutCommand;
            set
            {
                if (Equals(_checkoutCommand, value)) return;
                _checkoutCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _selectProductCommand;
        /// <summary>
        /// Replaced as a whole on each appearance; Equals compares references, so a newly loaded
        /// list always raises the change notification.
        /// </summary>
        private List<ShoppingCartViewModel> _carts = new List<ShoppingCartViewModel>();
        public List<ShoppingCartViewModel> Carts
        {
            get => _carts;
            set
            {
                if (Equals(Carts, value)) return;
                _carts = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SelectProductCommand
        {
            get => _selectProductCommand;
            set
            {
                if (Equals(_selectProductCommand, value)) return;
                _selectProductCommand = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// Bound to the tapped row and reset to null after the detail page is pushed, so tapping
        /// the same row again counts as a new selection.
        /// </summary>
        private ShoppingCartViewModel _selectedCartItem;
        public ShoppingCartViewModel SelectedCartItem
        {
            get => _selectedCartItem;
            set
            {
                if (Equals(_selectedCartItem, value)) return;
                _selectedCartItem = value;
                RaisePropertyChanged();
            }
        }
        
        private ICommand _selectDeliveryCommand;
        public ICommand SelectDeliveryCommand
        {
            get => _selectDeliveryCommand;
            set
            {
                if (Equals(_selectDeliveryCommand, value)) return;
                _selectDeliveryCommand = value;
                RaisePropertyChanged();
            }
        }
        
        private ICommand _selectPickupCommand;
        public ICommand SelectPickupCommand
        {
            get => _selectPickupCommand;
            set
            {
                if (Equals(_selectPickupCommand, value)) return;
                _selectPickupCommand = value;
                RaisePropertyChanged();
            }
        }
        
        private ICommand _selectDineInCommand;
        public ICommand SelectDineInCommand
        {
            get => _selectDineInCommand;
            set
            {
                if (Equals(_selectDineInCommand, value)) return;
                _selectDineInCommand = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// After any of SelectPickup, SelectDelivery or SelectDineIn runs, exactly one of these
        /// three flags is true.
        /// </summary>
        private bool _deliveryOptionSelected = false;
        public bool DeliveryOptionSelected
        {
            get => _deliveryOptionSelected;
            set
            {
                if (_deliveryOptionSelected == value) return;
                _deliveryOptionSelected = value;
                RaisePropertyChanged("DeliveryOptionSelected");
            }
        }
        
        private bool _pickUpOptionSelected = false;
        public bool PickUpOptionSelected
        {
            get => _pickUpOptionSelected;
            set
            {
                if (_pickUpOptionSelected == value) return;
                _pickUpOptionSelected = value;
                RaisePropertyChanged("PickUpOptionSelected");
            }
        }
        
        private bool _dineInOptionSelected = false;
        public bool DineInOptionSelected
        {
            get => _dineInOptionSelected;
            set
            {
                if (_dineInOptionSelected == value) return;
                _dineInOptionSelected = value;
                RaisePropertyChanged("DineInOptionSelected");
            }
        }

        /// <summary>
        /// The three availability flags are only ever set to true in GenerateReceiveMethod, so once
        /// a method is shown it stays available for the life of this page model.
        /// </summary>
        private bool _inHouseDeliveryAvailable = false;
        public bool InHouseDeliveryAvailable
        {
            get => _inHouseDeliveryAvailable;
            set
            {
                if (_inHouseDeliveryAvailable == value) return;
                _inHouseDeliveryAvailable = value;
                RaisePropertyChanged("InHouseDeliveryAvailable");
            }
        }

        private bool _selfPickupAvailable = false;
        public bool SelfPickupAvailable
        {
            get => _selfPickupAvailable;
            set
            {
                if (_selfPickupAvailable == value) return;
                _selfPickupAvailable = value;
                RaisePropertyChanged("SelfPickupAvailable");
            }
        }
        
        private bool _dineInorderAvailable = false;
        public bool DineInOrderAvailable
        {
            get => _dineInorderAvailable;
            set
            {
                if (_dineInorderAvailable == value) return;
                _dineInorderAvailable = value;
                RaisePropertyChanged("DineInOrderAvailable");
            }
        }

        /// <summary>
        /// Holds the formatted total line; it is updated only when the cart has items.
        /// </summary>
        private string _totalPrice;
        public string TotalPrice
        {
            get => _totalPrice;
            set
            {
                if (string.Equals(_totalPrice, value)) return;
                _totalPrice = value;
                RaisePropertyChanged("TotalPrice");
            }
        }
        
        #endregion
        
        #region Get/Set resaleAppointment

        /// <summary>
        /// Carries the chosen FulfillmentMethod, the empty staff and the cart products to the next
        /// page; CheckoutAsync treats FulfillmentMethod None as no choice made.
        /// </summary>
        private RetailAppointmentViewModel _appointment = new RetailAppointmentViewModel();
        
        public RetailAppointmentViewModel Appointment
        {
            get => _appointment;
            set
            {
                if (Equals(_appointment, value)) return;
                _appointment = value;
                RaisePropertyChanged("Appointment");
            }
        }
        #endregion

        
        
        public ShoppingCartPageModel(ISecurityTokenDataStore securityTokenDataStore, IApplicationService applicationService)
        {
            _applicationService = applicationService;
            _securityTokenDataStore = securityTokenDataStore;

            CheckoutCommand = new Command(async () =>await CheckoutAsync());
            SelectProductCommand = new Command(async () =>await SelectProductAsync());
            SelectDeliveryCommand = new Command(()  => SelectDelivery());
            SelectPickupCommand = new Command(()  => SelectPickup());
            SelectDineInCommand = new Command(()  => SelectDineIn());
        }

        /// <summary>
        /// Sets its own flag true before clearing the other two, so one option always shows as
        /// chosen, and records the matching fulfillment method in between.
        /// </summary>
        private void SelectPickup()
        {
            PickUpOptionSelected = true;
            Appointment.FulfillmentMethod = Enum.FulfillmentMethod.SelfPickUp;
            DeliveryOptionSelected = false;
            DineInOptionSelected = false;
        }

        private void SelectDelivery()
        {
            DeliveryOptionSelected = true;
            Appointment.FulfillmentMethod = Enum.FulfillmentMethod.InHouseDelivery;
            PickUpOptionSelected = false;
            DineInOptionSelected = false;
        }

        private void SelectDineIn()
        {
            DineInOptionSelected = true;
            Appointment.FulfillmentMethod = Enum.FulfillmentMethod.DineInOrder;
            DeliveryOptionSelected = false;
            PickUpOptionSelected = false;
        }

        /// <summary>
        /// The cart quantity is copied onto the product before pushing, so the detail page opens
        /// with the amount already in the cart. PressEnabled blocks a second push while the first
        /// is running.
        /// </summary>
        private async Task SelectProductAsync()
        {
            if (!PressEnabled) return;
            PressEnabled = false;

            var p = SelectedCartItem.Product;
            SelectedCartItem.Product.SelectedQuantity = SelectedCartItem.Quantity;
            await CoreMethods.PushPageModel<ProductDetailPageModel>(p , false, true);
            SelectedCartItem = null;
            PressEnabled = true;
        }

        private async Task CheckoutAsync()
        {
            // Checkout stops here until a receive method is chosen, either by the user or by the
            // automatic choice in GenerateReceiveMethod.
            if (Appointment.FulfillmentMethod == Enum.FulfillmentMethod.None)
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.PleaseSelectReceiveMethod, AppResources.OK);
                return;
            }

            // The products come from the cart items and carry the quantities copied into
            // SelectedQuantity when the view appeared.
            Appointment.Staff = Utils.GetEmptyStaff();
            Appointment.Products = Carts.Select(x => x.Product).ToList();
            // When the app setting asks for appointment slots, the user picks a date next.
            // Otherwise StartTime is set to the current local time and the flow skips straight to
            // confirmation.
            if (Utils.GetAppointmentSlotOption())
            {
                await CoreMethods.PushPageModel<SelectAppointmentDatePageModel>(Appointment, false, true);
            }
            else
            {
                Appointment.StartTime = DateTime.Now;
                await CoreMethods.PushPageModel<AppointmentConfirmationPageModel>(Appointment, false, true);
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
        }

        /// <summary>
        /// Checks the app settings for each of the three receive-method keys, marks each one found
        /// as available, and counts them. For example, settings holding only "SELF_PICKUP" give
        /// totalType 1 and call SelectPickup. With two or three found, nothing is preselected and
        /// the user must choose before checkout.
        /// </summary>
        private async Task GenerateReceiveMethod()
        {
            var totalType = 0;
            List<string> types = await _applicationService.GetAppSettings();
            if (types.Contains("IN_HOUSE_DELIVERY"))
            {
                InHouseDeliveryAvailable = true;
                totalType++;
            }
            if (types.Contains("SELF_PICKUP"))
            {
                SelfPickupAvailable = true;
                totalType++;
            }
            if (types.Contains("DINE_IN_ORDER"))
            {
                DineInOrderAvailable = true;
                totalType++;
            }

            // With a single method found, only its flag was set in this call, so one of the three
            // calls below makes the choice.
            if (totalType == 1)
            {
                if (SelfPickupAvailable)
                {
                    SelectPickup();
                }
                if (InHouseDeliveryAvailable)
                {
                    SelectDelivery();
                }
                if (DineInOrderAvailable)
                {
                    SelectDineIn();
                }
            }
        }

        /// <summary>
        /// Receive methods are worked out before the cart loads. The whole sequence runs again each
        /// time the page reappears, for example after returning from the product detail page.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GenerateReceiveMethod();
            Carts = await _securityTokenDataStore.GetShoppingCartItem();
            if (Carts.Count > 0)
            {
                // Each SellingPrice is reduced to its numeric part by Utils.GetMoneyValueOnly,
                // parsed with the invariant culture ('.' as the decimal separator) and multiplied
                // by the quantity. For example, 12.50 x 2 plus 3.00 x 1 gives 28.00. decimal.Parse
                // throws if the remaining text is not a number.
                var _totalPrice = Carts.Sum(x => (decimal.Parse(Utils.GetMoneyValueOnly(x.Product.SellingPrice), CultureInfo.InvariantCulture)*x.Quantity));
                TotalPrice = $"{AppResources.Total} : {Utils.GetCurrencyCode()} {_totalPrice}";
                foreach (var item in Carts)
                {
                    // Keeps each product's SelectedQuantity in step with its cart line for the
                    // products handed on at checkout.
                    item.Product.SelectedQuantity = item.Quantity;
                }
            }
            else
            {
                // An empty cart closes the page. Any exception from the pop is caught and ignored,
                // and the page stays shown.
                try
                {
                    await CoreMethods.PopPageModel(animate: true);
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
