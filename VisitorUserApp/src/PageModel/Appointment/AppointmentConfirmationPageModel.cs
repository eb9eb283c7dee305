/*
 * Runs the confirmation and checkout screen for a retail or service appointment. Init receives the
 * appointment, reads feature settings and builds one product row per item, adding each row's price
 * to a running subtotal and tax. Each time the view appears, ViewIsAppearing reloads the location,
 * delivery fee and member discount, then recomputes the grand total. Confirming creates the
 * appointment once and reuses its id afterwards. Depending on the settings and the total, it then
 * opens the success page directly or starts a payment through the first company payment method.
 * Gateway results arrive as "PELNORIX" and "PAYTABS" MessagingCenter messages. The numeric totals
 * live in the private decimal fields, and the string properties only display them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.DTO.Delivery;
using VisitorUserApp.DTO.pelnoRix;
using VisitorUserApp.DTO.Membership;
using VisitorUserApp.DTO.Payment;
using VisitorUserApp.DTO.Paytabs;
using VisitorUserApp.Enum;
using VisitorUserApp.Page.Appointment;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.Page.Payment;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.PageModel.Payment;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Appointment
{
    /// <summary>
    /// Every amount that reaches the server or a payment gateway comes from the _d* decimal fields,
    /// not from the bound strings. Code that changes one of those fields must call
    /// CalculateGrandTotal afterwards so that _dGrandTotal and GrandTotal stay consistent.
    /// </summary>
    public class AppointmentConfirmationPageModel : BasePageModel
    {
        private readonly IBookingService _bookingService;
        private readonly IUserService _userService;
        private readonly ICompanyService _companyService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IApplicationDataStore _applicationDataStore;
        private readonly IPaymentService _paymentService;
        private readonly IDeliveryService _deliveryService;
        private readonly IMembershipService _membershipService;

        /// <summary>
        /// Assigned by Init from the navigation data. Every other method dereferences it, so none
        /// of them can run before Init has received a RetailAppointmentViewModel.
        /// </summary>
        private RetailAppointmentViewModel _appointment;
        public RetailAppointmentViewModel Appointment
        {
            get => _appointment;
            set
            {
                if (Equals(_appointment, value)) return;

                _appointment = value;
                RaisePropertyChanged(nameof(Appointment));
            }
        }

        private ICommand _selectLocationCommand;
        public ICommand SelectLocationCommand
        {
            get => _selectLocationCommand;
            set
            {
                if (Equals(_selectLocationCommand, value)) return;

                _selectLocationCommand = value;
                RaisePropertyChanged(nameof(SelectLocationCommand));
            }
        }

        private ICommand _confirmAppointmentCommand;
        public ICommand ConfirmAppointmentCommand
        {
            get => _confirmAppointmentCommand;
            set
            {
                if (Equals(_confirmAppointmentCommand, value)) return;

                _confirmAppointmentCommand = value;
                RaisePropertyChanged(nameof(ConfirmAppointmentCommand));
            }
        }

        private ICommand _applyVoucherCommand;
        public ICommand ApplyVoucherCommand
        {
            get => _applyVoucherCommand;
            set
            {
                if (Equals(_applyVoucherCommand, value)) return;

                _applyVoucherCommand = value;
                RaisePropertyChanged(nameof(ApplyVoucherCommand));
            }
        }

        private ICommand _selectVoucherCommand;
        public ICommand SelectVoucherCommand
        {
            get => _selectVoucherCommand;
            set
            {
                if (Equals(_selectVoucherCommand, value)) return;

                _selectVoucherCommand = value;
                RaisePropertyChanged(nameof(SelectVoucherCommand));
            }
        }

        /// <summary>
        /// Starts as the "select location" placeholder. SelectLocationAsync resets it to that
        /// placeholder when it clears the delivery address, and SetLocationName replaces it with
        /// the shop name or the address label.
        /// </summary>
        private string _locationName = AppResources.SelectLocation;
        public string LocationName
        {
            get => _locationName;
            set
            {
                if (string.Equals(_locationName, value, StringComparison.Ordinal)) return;

                _locationName = value;
                RaisePropertyChanged(nameof(LocationName));
            }
        }

        /// <summary>
        /// Taken from the first product's type only. Init copies it onto
        /// Appointment.IsServiceProduct, which the cart clearing and the success handler read
        /// later.
        /// </summary>
        private bool _isServiceProduct;
        public bool IsServiceProduct
        {
            get => _isServiceProduct;
            set
            {
                if (_isServiceProduct == value) return;

                _isServiceProduct = value;
                RaisePropertyChanged(nameof(IsServiceProduct));
            }
        }

        /// <summary>
        /// True only when the first product is a service product and the appointment carries a
        /// staff id.
        /// </summary>
        private bool _isHostNeed;
        public bool IsHostNeed
        {
            get => _isHostNeed;
            set
            {
                if (_isHostNeed == value) return;

                _isHostNeed = value;
                RaisePropertyChanged(nameof(IsHostNeed));
            }
        }


        private string _remarks;
        public string Remarks
        {
            get => _remarks;
            set
            {
                if (string.Equals(_remarks, value, StringComparison.Ordinal)) return;

                _remarks = value;
                RaisePropertyChanged(nameof(Remarks));
            }
        }

        private string _voucherCode;
        public string VoucherCode
        {
            get => _voucherCode;
            set
            {
                if (string.Equals(_voucherCode, value, StringComparison.Ordinal)) return;

                _voucherCode = value;
                RaisePropertyChanged(nameof(VoucherCode));
            }
        }

        /// <summary>
        /// These two texts do double duty as a mode switch. ConfirmAppointmentAsync compares
        /// ConfirmText with CONFIRM to choose between finishing without payment and starting a
        /// payment. ControlModule switches the text to PAY_NOW when the "PAYMENT" setting is
        /// present.
        /// </summary>
        private static readonly string CONFIRM = AppResources.Confirm;
        private static readonly string PAY_NOW = AppResources.PayNow;
        private string _confirmText = CONFIRM;
        public string ConfirmText
        {
            get => _confirmText;
            set
            {
                if (string.Equals(_confirmText, value, StringComparison.Ordinal)) return;

                _confirmText = value;
                RaisePropertyChanged(nameof(ConfirmText));
            }
        }

        /// <summary>
        /// _dTotalPrice and _dTotalSST are built up row by row in BuildSingleServiceUI.
        /// _dDeliveryFee is set by CalculateDeliveryFee, _dDiscountedValue by ApplyVoucherAsync and
        /// _dMemberDiscountedValue by SetMemberDiscount. _dGrandTotal is produced by
        /// CalculateGrandTotal and is the amount sent to the booking service and to both gateways.
        /// </summary>
        private decimal _dTotalPrice;
        private decimal _dTotalSST;
        private decimal _dGrandTotal;
        private decimal _dDeliveryFee;
        private decimal _dDiscountedValue;
        private decimal _dMemberDiscountedValue;

        private string _totalPrice;
        public string TotalPrice
        {
            get => _totalPrice;
            set
            {
                if (string.Equals(_totalPrice, value, StringComparison.Ordinal)) return;

                _totalPrice = value;
                RaisePropertyChanged(nameof(TotalPrice));
            }
        }

        private string _deliveryFee;
        public string DeliveryFee
        {
            get => _deliveryFee;
            set
            {
                if (string.Equals(_deliveryFee, value, StringComparison.Ordinal)) return;

                _deliveryFee = value;
                RaisePropertyChanged(nameof(DeliveryFee));
            }
        }

        /// <summary>
        /// Holds the default tax label text; nothing in this class changes it.
        /// </summary>
        private string _serviceTaxPercentage = AppResources.ServiceTax;
        public string ServiceTaxPercentage
        {
            get => _serviceTaxPercentage;
            set
            {
                if (string.Equals(_serviceTaxPercentage, value, StringComparison.Ordinal)) return;

                _serviceTaxPercentage = value;
                RaisePropertyChanged(nameof(ServiceTaxPercentage));
            }
        }

        private string _deliveryNote;
        public string DeliveryNote
        {
            get => _deliveryNote;
            set
            {
                if (string.Equals(_deliveryNote, value, StringComparison.Ordinal)) return;

                _deliveryNote = value;
                RaisePropertyChanged(nameof(DeliveryNote));
            }
        }

        private string _totalSST;
        public string TotalSST
        {
            get => _totalSST;
            set
            {
                if (string.Equals(_totalSST, value, StringComparison.Ordinal)) return;

                _totalSST = value;
                RaisePropertyChanged(nameof(TotalSST));
            }
        }

        private string _grandTotal;
        public string GrandTotal
        {
            get => _grandTotal;
            set
            {
                if (string.Equals(_grandTotal, value, StringComparison.Ordinal)) return;

                _grandTotal = value;
                RaisePropertyChanged(nameof(GrandTotal));
            }
        }

        private string _discountedValue;
        public string DiscountedValue
        {
            get => _discountedValue;
            set
            {
                if (string.Equals(_discountedValue, value, StringComparison.Ordinal)) return;

                _discountedValue = value;
                RaisePropertyChanged(nameof(DiscountedValue));
            }
        }

        private string _memberDiscountValue;
        public string MemberDiscountValue
        {
            get => _memberDiscountValue;
            set
            {
                if (string.Equals(_memberDiscountValue, value, StringComparison.Ordinal)) return;

                _memberDiscountValue = value;
                RaisePropertyChanged(nameof(MemberDiscountValue));
            }
        }

        /// <summary>
        /// Init replaces this default label with "Delivery Address" for the two delivery
        /// fulfillment methods.
        /// </summary>
        private string _addressText = AppResources.Location;
        public string AddressText
        {
            get => _addressText;
            set
            {
                if (string.Equals(_addressText, value, StringComparison.Ordinal)) return;

                _addressText = value;
                RaisePropertyChanged(nameof(AddressText));
            }
        }


        /// <summary>
        /// The initial false is overwritten in the constructor by Utils.GetSSTOption.
        /// </summary>
        private bool _sstVisibility;
        public bool SSTVisibility
        {
            get => _sstVisibility;
            set
            {
                if (_sstVisibility == value) return;

                _sstVisibility = value;
                RaisePropertyChanged(nameof(SSTVisibility));
            }
        }

        private bool _deliveryFeeVisibility;
        public bool DeliveryFeeVisibility
        {
            get => _deliveryFeeVisibility;
            set
            {
                if (_deliveryFeeVisibility == value) return;

                _deliveryFeeVisibility = value;
                RaisePropertyChanged(nameof(DeliveryFeeVisibility));
            }
        }

        private bool _deliveryNoteVisibility;
        public bool DeliveryNoteVisibility
        {
            get => _deliveryNoteVisibility;
            set
            {
                if (_deliveryNoteVisibility == value) return;

                _deliveryNoteVisibility = value;
                RaisePropertyChanged(nameof(DeliveryNoteVisibility));
            }
        }

        private bool _discountedValueVisibility;
        public bool DiscountedValueVisibility
        {
            get => _discountedValueVisibility;
            set
            {
                if (_discountedValueVisibility == value) return;

                _discountedValueVisibility = value;
                RaisePropertyChanged(nameof(DiscountedValueVisibility));
            }
        }

        private bool _voucherVisibility;
        public bool VoucherVisibility
        {
            get => _voucherVisibility;
            set
            {
                if (_voucherVisibility == value) return;

                _voucherVisibility = value;
                RaisePropertyChanged(nameof(VoucherVisibility));
            }
        }

        /// <summary>
        /// The initial true is overwritten in the constructor by Utils.GetAppointmentSlotOption.
        /// </summary>
        private bool _timeSlotVisibility = true;
        public bool TimeSlotVisibility
        {
            get => _timeSlotVisibility;
            set
            {
                if (_timeSlotVisibility == value) return;

                _timeSlotVisibility = value;
                RaisePropertyChanged(nameof(TimeSlotVisibility));
            }
        }

        private bool _hasMemberDiscount;

        public bool HasMemberDiscount
        {
            get => _hasMemberDiscount;
            set
            {
                if (_hasMemberDiscount == value) return;

                _hasMemberDiscount = value;
                RaisePropertyChanged(nameof(HasMemberDiscount));
            }
        }

        /// <summary>
        /// Stays false until CalculateGrandTotal has finished at least once, so the confirm button
        /// cannot act on a total that was never computed.
        /// </summary>
        private bool _confirmEnabled;
        public bool ConfirmEnabled
        {
            get => _confirmEnabled;
            set
            {
                if (_confirmEnabled == value) return;

                _confirmEnabled = value;
                RaisePropertyChanged(nameof(ConfirmEnabled));
            }
        }

        private string _memberDiscountTitle;
        public string MemberDiscountTitle
        {
            get => _memberDiscountTitle;
            set
            {
                if (string.Equals(_memberDiscountTitle, value, StringComparison.Ordinal)) return;

                _memberDiscountTitle = value;
                RaisePropertyChanged(nameof(MemberDiscountTitle));
            }
        }

        /// <summary>
        /// Holds the voucher last accepted by ApplyVoucherAsync. It is sent with the non-staff
        /// appointment request so the server receives the voucher itself alongside the computed
        /// discount.
        /// </summary>
        private CheckVoucherDTO _appliedVoucher;
        public CheckVoucherDTO AppliedVoucher
        {
            get => _appliedVoucher;
            set
            {
                if (Equals(_appliedVoucher, value)) return;

                _appliedVoucher = value;
                RaisePropertyChanged(nameof(AppliedVoucher));
            }
        }

        /// <summary>
        /// Loaded by SetLocationName from the stored last delivery address and cleared by
        /// SelectLocationAsync. For delivery methods, a null value blocks confirmation.
        /// CalculateDeliveryFee also needs it when fees are charged by weight.
        /// </summary>
        private UserAddressViewModel SelectedDeliveryAddress;
        /// <summary>
        /// Stays 0 until the booking service returns an id. Once it is set, later confirms skip
        /// creation, so retrying a payment reuses the same appointment instead of booking a second
        /// one.
        /// </summary>
        private int newAppointmentId = 0;
        /// <summary>
        /// Incremented each time HandleRequeryCallback processes a requery while the appointment is
        /// still unpaid.
        /// </summary>
        public int norveVo88RequeryAttempt = 0;
        /// <summary>
        /// Set in ConfirmAppointmentAsync to the first entry of the company payment method list.
        /// RequeryPelnorix reads its MerchantCode, so a requery is only meaningful after a confirm
        /// has reached the payment step.
        /// </summary>
        public CompanyPaymentMethodDTO CurrentPaymentMethod;
        /// <summary>
        /// Set to true by HandleSuccessPayCallback, and only for non-service products. Once true,
        /// RequeryPelnorix and HandleRequeryCallback do nothing.
        /// </summary>
        public bool AppointmentPaid = false;

        /// <summary>
        /// Wires the four commands and reads two display options. It also subscribes to "PAYTABS"
        /// for the object's whole lifetime, unlike "PELNORIX", which is only subscribed while the
        /// view is showing.
        /// </summary>
        public AppointmentConfirmationPageModel(IBookingService bookingService,
            ISecurityTokenDataStore securityTokenDataStore, IPaymentService paymentService,
            IDeliveryService deliveryService,
            IUserService userService, IApplicationDataStore applicationDataStore,
            ICompanyService companyService, IMembershipService membershipService)
        {
            _deliveryService = deliveryService;
            _companyService = companyService;
            _userService = userService;
            _paymentService = paymentService;
            _applicationDataStore = applicationDataStore;
            _securityTokenDataStore = securityTokenDataStore;
            _bookingService = bookingService;
            _membershipService = membershipService;

            ApplyVoucherCommand = new Command(async () => { await ApplyVoucherAsync(); });

            SelectVoucherCommand = new Command(async () => { await SelectVoucherAsync(); });

            ConfirmAppointmentCommand = new Command(async () => { await ConfirmAppointmentAsync(); });

            SelectLocationCommand = new Command(async () => { await SelectLocationAsync(); });

            SSTVisibility = Utils.GetSSTOption();

            // Only messages sent by a PaymentWebviewPage match this subscription. The handler
            // checks the payment with the server rather than treating the message itself as proof
            // of payment.
            MessagingCenter.Subscribe<PaymentWebviewPage>(this, "PAYTABS",
                sender => { HandlePaytabsSuccessPay(); });

            TimeSlotVisibility = Utils.GetAppointmentSlotOption();
        }

        /// <summary>
        /// Removes both subscriptions when the garbage collector finalizes the page model.
        /// MessagingCenter uses weak references to subscribers, so this page model can still be
        /// collected while subscribed.
        /// </summary>
        ~AppointmentConfirmationPageModel()
        {
            MessagingCenter.Unsubscribe<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX");

            MessagingCenter.Unsubscribe<PaymentWebviewPage>(this, "PAYTABS");
        }

        /// <summary>
        /// PressEnabled guards against double taps while the voucher list is being pushed. The
        /// chosen voucher comes back later through ReverseInit, not through this method.
        /// </summary>
        private async Task SelectVoucherAsync()
        {
            if (!PressEnabled) return;
            PressEnabled = false;

            await CoreMethods.PushPageModel<SelectProductVoucherPageModel>();

            PressEnabled = true;
        }

        /// <summary>
        /// Validates the entered code, fetches the voucher and checks its minimum spend against the
        /// subtotal after the member discount, which excludes tax and delivery. It then computes
        /// the discount, caps it and recomputes the grand total. Example: subtotal 100 and member
        /// discount 10 give a base of 90; a 15% voucher yields 13.50, and a MaxDiscountValue of 10
        /// caps it at 10.00.
        /// </summary>
        private async Task ApplyVoucherAsync()
        {
            if (string.IsNullOrWhiteSpace(VoucherCode))
            {
                await CurrentPage.DisplayAlert(AppResources.Error, "Invalid Code", AppResources.OK);
                return;
            }

            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                CheckVoucherDTO voucher = await _companyService.GetVoucherCodeInfo(VoucherCode);
                if (voucher == null)
                {
                    await CurrentPage.DisplayAlert(AppResources.Error, "Invalid Code", AppResources.OK);
                    UserDialogs.Instance.HideLoading();
                    return;
                }
                UserDialogs.Instance.HideLoading();

                // A MinSpendValue of zero or less means there is no minimum. On failure the code
                // is cleared, so the entry field empties and a previously applied voucher stays as
                // it was.
                if (voucher.MinSpendValue > 0)
                {
                    if (_dTotalPrice - _dMemberDiscountedValue < voucher.MinSpendValue)
                    {
                        VoucherCode = null;
                        await CurrentPage.DisplayAlert(AppResources.Error, "Sorry, minimum spend amount is not reached.", AppResources.OK);
                        return;
                    }
                }

                if (voucher != null)
                {
                    AppliedVoucher = voucher;

                    DiscountedValueVisibility = true;
                    if (voucher.IsPencentage)
                    {
                        // The percentage applies to the subtotal after the member discount.
                        // Math.Round on a decimal with a digit count uses round-half-to-even here,
                        // unlike the away-from-zero rounding in CalculateGrandTotal.
                        _dDiscountedValue = System.Math.Round((_dTotalPrice - _dMemberDiscountedValue) * voucher.DiscountValue / 100, 2);
                    }
                    else
                    {
                        _dDiscountedValue = voucher.DiscountValue;
                    }

                    // A MaxDiscountValue of zero or less means the discount is uncapped; otherwise
                    // the discount is lowered to the cap.
                    if (voucher.MaxDiscountValue > 0)
                    {
                        if (voucher.MaxDiscountValue < _dDiscountedValue)
                        {
                            _dDiscountedValue = voucher.MaxDiscountValue;
                        }
                    }

                    // Displayed with a leading minus sign and two decimals, matching the member
                    // discount line.
                    DiscountedValue = "-" + Utils.GetCurrencyCode() + " " + _dDiscountedValue.ToString("N2");

                    CalculateGrandTotal();
                }
                else
                {
                    await CurrentPage.DisplayAlert(AppResources.Error, AppResources.InvalidCode, AppResources.OK);
                }
            }
        }

        /// <summary>
        /// Acts only for the two delivery methods; for any other method it just toggles
        /// PressEnabled. It clears both the in-memory and the stored last address before pushing
        /// the address picker. If the user comes back without choosing, SetLocationName finds
        /// nothing on reappearing and confirmation stays blocked.
        /// </summary>
        private async Task SelectLocationAsync()
        {
            if (!PressEnabled) return;
            PressEnabled = false;
            
            if (Appointment.FulfillmentMethod == FulfillmentMethod.InHouseDelivery ||
                Appointment.FulfillmentMethod == FulfillmentMethod.ThirdPartyDelivery)
            {
                // Delivery Cart
                SelectedDeliveryAddress = null;
                LocationName = AppResources.SelectLocation;
                await _securityTokenDataStore.SetLastDeliveryAddress(null);
                // Check correct address
                await CoreMethods.PushPageModel<SelectDeliveryAddressPageModel>();
            }
            
            PressEnabled = true;
        }

        /// <summary>
        /// Creates the appointment if it does not exist yet, then finishes in one of three ways.
        /// With CONFIRM it goes straight to the success page. With PAY_NOW and a positive total it
        /// starts a gateway payment. With PAY_NOW and a zero total it marks the appointment paid
        /// directly. PressEnabled is cleared only after the delivery-address check, so that early
        /// return leaves the button usable.
        /// </summary>
        private async Task ConfirmAppointmentAsync()
        {
            if (!PressEnabled) return;

            if (Appointment.FulfillmentMethod == FulfillmentMethod.InHouseDelivery ||
                Appointment.FulfillmentMethod == FulfillmentMethod.ThirdPartyDelivery)
            {
                // Delivery
                if (SelectedDeliveryAddress == null)
                {
                    await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.SelectDeliveryAddress,
                        AppResources.OK);
                    // Scrolls the page's _sv back to its origin after the alert.
                    await (CurrentPage as AppointmentConfirmationPage)._sv.ScrollToAsync(0, 0, true);
                    return;
                }
            }

            PressEnabled = false;

            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // Requires StartTime to have a value. It is converted to UTC before being sent in
                // either kind of booking request.
                var appointmentDatetime = Appointment.StartTime.Value.ToUniversalTime();
                var staffID = Appointment.Staff?.Id;

                var request = new List<ProductOrderDTO>();

                foreach (var itemVM in Appointment.Products)
                {
                    var item = new ProductOrderDTO();
                    item.ProductId = itemVM.Id.ToString();
                    item.Quantity = itemVM.SelectedQuantity;
                    request.Add(item);
                }

                // An appointment with staff is booked through MakeRetailStaffAppointment with only
                // products, staff, time and remarks. Pickup and delivery appointments send the
                // full price breakdown and the voucher through MakeRetailAppointment.
                if (!string.IsNullOrEmpty(staffID))
                {
                    if (newAppointmentId == 0)
                    {
                        // Service appointment
                        var newAppointment = await _bookingService.MakeRetailStaffAppointment(request,
                            staffID, appointmentDatetime, Remarks);
                        newAppointmentId = newAppointment;
                    }
                }
                else if (newAppointmentId == 0)
                {
                    // For pickup and delivery appointment
                    var deliveryAddressId = SelectedDeliveryAddress?.Id ?? 0;
                    var newAppointment = await _bookingService.MakeRetailAppointment(
                        new MakeRetailAppoinmentDTO
                        {
                            deliveryAddressId = deliveryAddressId,
                            ProductQuantity = request,
                            StartTime = appointmentDatetime,
                            Remarks = Remarks,
                            FulfillmentMethod = Appointment.FulfillmentMethod,
                            DeliveryFee = _dDeliveryFee,
                            DiscountedValue = _dDiscountedValue + _dMemberDiscountedValue,
                            MemberDiscount = _dMemberDiscountedValue,
                            GrandTotal = _dGrandTotal,
                            Tax = _dTotalSST,
                            Voucher = AppliedVoucher
                        });
                    newAppointmentId = newAppointment;
                }
                
                // A non-positive id, whether from a failed booking call or never assigned, ends in
                // the generic error alert and no navigation.
                if (newAppointmentId > 0)
                {
                    // In this no-payment mode, the cart is cleared only for non-service products,
                    // and only after the success page has been pushed.
                    if (ConfirmText == CONFIRM)
                    {
                        await CoreMethods.PushPageModel<SuccessAppointmentPageModel>(Appointment, false, true);
                        if (!Appointment.IsServiceProduct)
                        {
                            await _securityTokenDataStore.ClearShoppingCartItems();
                        }
                    }
                    else
                    {
                        // A total of exactly zero can happen when discounts reach the full amount,
                        // because CalculateGrandTotal clamps at zero. That case is recorded as
                        // paid with an empty transaction id, without involving any gateway.
                        if (_dGrandTotal > 0)
                        {
                            // Get PelnoRix Merchant Code & Key
                            var credential = await _paymentService.GetCompanyPaymentMethodList();
                            var user = await _userService.GetUserInfoAsync();

                            // Only the first configured method is considered. If it is missing or
                            // matches neither enum value, no payment starts and the method just
                            // hides the loading dialog.
                            CurrentPaymentMethod = credential?.FirstOrDefault();
                            if (CurrentPaymentMethod?.PaymentMethodEnum == PaymentMethodEnum.pelnoRix)
                            {
                                await StartNorvevo88Payment(user, CurrentPaymentMethod);
                            }
                            else if (CurrentPaymentMethod?.PaymentMethodEnum == PaymentMethodEnum.Paytabs)
                            {
                                await StartPaytabsPayment(user, CurrentPaymentMethod);
                            }
                        }
                        else
                        {
                            var paymentRequestDto = new UpdateAppointmentPaymentDTO()
                            {
                                AppointmentId = newAppointmentId.ToString(),
                                IsPaid = true,
                                PaymentTransactionId = ""
                            };
                            await _paymentService.UpdateAppointmentPaymentStatus(paymentRequestDto);

                            // Navigation is posted to the main thread.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await CoreMethods.PushPageModel<SuccessAppointmentPageModel>(Appointment, false, true);
                            });
                        }
                    }
                }
                else
                {
                    await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.SomethingWentWrong,
                        AppResources.OK);
                }

                // Hides the loading dialog explicitly before the using block disposes it.
                UserDialogs.Instance.HideLoading();
            }

            PressEnabled = true;
        }

        /// <summary>
        /// Builds the gateway request from the grand total, with the appointment id as cart_id,
        /// then pushes a web view on the returned URL. An empty URL leaves the user on this page.
        /// Completion comes back through the "PAYTABS" message handled by HandlePaytabsSuccessPay.
        /// </summary>
        private async Task StartPaytabsPayment(UserDTO user, CompanyPaymentMethodDTO paymentMethod)
        {
            var request = new PaytabPaymentRequestDTO();
            request.profile_id = paymentMethod.ProfileId;
            request.@return = paymentMethod.PaymentSuccessCallBackUrl;
            request.cart_amount = _dGrandTotal;
            // Formats the product count and the app name, for example "3x MyApp product(s)".
            request.cart_description = string.Format("{0}x {1} product(s)",
                Appointment.Products.Count, AppInfo.Name);
            request.cart_id = newAppointmentId.ToString();

            // With a null user, both name parts are null and the name becomes a single space; the
            // phone is then null as well.
            request.customer_details.name = user?.FirstName + " " + user?.LastName;
            request.customer_details.email = await _securityTokenDataStore.GetUsernameAsync();
            request.customer_details.phone = user?.Phone;
            
            // Street, city, state and postal code are filled only when a delivery address is
            // loaded; pickup orders leave them unset.
            if (SelectedDeliveryAddress != null)
            {
                request.customer_details.street1 = SelectedDeliveryAddress.Address;
                request.customer_details.city = SelectedDeliveryAddress.SelectedCity;
                request.customer_details.state = SelectedDeliveryAddress.SelectedState;
                request.customer_details.zip = SelectedDeliveryAddress.PostalCode;
            }
            
            var redirectUrl = await _paymentService.GetPaytabWebviewUrl(request,
                paymentMethod.AuthorizationKey, paymentMethod.PayRequestUrl);

            if (!string.IsNullOrEmpty(redirectUrl))
            {
                await CoreMethods.PushPageModel<PaymentWebviewPageModel>(redirectUrl, false, true);
            }
        }

        /// <summary>
        /// Hands the payment to the platform IiPay88PaymentService obtained from DependencyService
        /// and returns at once. The outcome arrives later as a "PELNORIX" message. RefId is the
        /// appointment id, which comes back as data.RefNo.
        /// </summary>
        private async Task StartNorvevo88Payment(UserDTO user, CompanyPaymentMethodDTO paymentMethod)
        {
            var paymentDTO = new AppPaymentDTO()
            {
                Amount = _dGrandTotal,
                RefId = newAppointmentId,
                Name = user?.FirstName + " " + user?.LastName,
                Email = await _securityTokenDataStore.GetUsernameAsync(),
                ProductDesc = string.Format("{0}x {1} product(s)", Appointment.Products.Count, AppInfo.Name),
            };

            DependencyService.Get<IiPay88PaymentService>().SendPaymentRequest(
                paymentMethod?.MerchantCode, paymentMethod?.MerchantKey, paymentDTO,
                PaymentPurpose.Appointment);
        }

        /// <summary>
        /// Accepts only a RetailAppointmentViewModel; any other navigation data leaves the page
        /// model unset. ControlModule is awaited first so the button text and voucher visibility
        /// are settled before the products are laid out.
        /// </summary>
        public override async void Init(object initData)
        {
            base.Init(initData);
            if (initData is RetailAppointmentViewModel)
            {
                await ControlModule();
                Appointment = initData as RetailAppointmentViewModel;

                if (Appointment.FulfillmentMethod == FulfillmentMethod.InHouseDelivery || Appointment.FulfillmentMethod == FulfillmentMethod.ThirdPartyDelivery)
                {
                    AddressText = "Delivery Address";
                }

                // The first product decides both flags. An empty product list makes both false.
                var sample = Appointment.Products.FirstOrDefault();
                IsHostNeed = sample?.ProductType == ProductType.ServiceProduct && !string.IsNullOrEmpty(Appointment.Staff?.Id);

                IsServiceProduct = Appointment.Products.FirstOrDefault()?.ProductType == ProductType.ServiceProduct;
                Appointment.IsServiceProduct = IsServiceProduct;
                
                // This is where the subtotal and tax are computed. If CurrentPage is not an
                // AppointmentConfirmationPage at this point, both stay at zero.
                BuildServiceSelected();
            }
        }

        /// <summary>
        /// Receives the voucher picked on the page opened by SelectVoucherAsync and applies it
        /// exactly as if its code had been typed in. Any other returned data is ignored.
        /// </summary>
        public override async void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);

            var voucher = returnedData as AppointmentVoucherViewModel;
            if (voucher != null)
            {
                VoucherCode = voucher.Code;
                await ApplyVoucherAsync();
            }
        }

        /// <summary>
        /// Reads the settings collection and only switches features on. Without "PAYMENT", the
        /// button keeps CONFIRM and confirmation skips payment; without "VOUCHER_CODE", the voucher
        /// section stays hidden.
        /// </summary>
        private async Task ControlModule()
        {
            var settings = await _applicationDataStore.GetSettings();
            if (settings.Contains("PAYMENT"))
            {
                ConfirmText = PAY_NOW;
            }

            if (settings.Contains("VOUCHER_CODE"))
            {
                VoucherVisibility = true;
            }
        }

        /// <summary>
        /// Asks the gateway service to re-check the payment for this appointment; the answer
        /// arrives as a "PELNORIX" message with the Requery action. Nothing is sent before an
        /// appointment exists or after a success has marked it paid. CurrentPaymentMethod must
        /// already be set.
        /// </summary>
        public void RequeryPelnorix()
        {
            if (newAppointmentId > 0 && !AppointmentPaid)
            {
                DependencyService.Get<IiPay88PaymentService>().Requery(
                    CurrentPaymentMethod.MerchantCode,
                    newAppointmentId.ToString(),_dGrandTotal);
            }
        }
        
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // The gateway's answer is for the confirmation page on screen only: a page closed
            // earlier (not yet collected) must not answer a later payment.
            MessagingCenter.Unsubscribe<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX");
            // Removing the subscription first keeps repeated appearances from stacking several
            // handlers on this page model.
            MessagingCenter.Subscribe<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", async (s, args) =>
            {
                await CallbackPelnorix(args);
            });
            
            // The order matters. SetLocationName loads SelectedDeliveryAddress, which the
            // weight-based delivery fee needs. The member discount must be known before
            // CalculateGrandTotal subtracts it.
            await SetLocationName();
            await SetDeliveryFee();
            await SetMemberDiscount();
            CalculateGrandTotal();
        }

        /// <summary>
        /// Matches the subscription made in ViewIsAppearing.
        /// </summary>
        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            MessagingCenter.Unsubscribe<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX");
        }

        /// <summary>
        /// Recomputed on every appearance from the current subtotal. A null account or a discount
        /// of zero or less returns early and leaves the earlier values in place. A percentage
        /// discount is truncated, not rounded: 7.5% of 45.99 is 3.44925, which becomes 3.44.
        /// </summary>
        private async Task SetMemberDiscount()
        {
            var memberAccount = await _membershipService.GetMembershipAccount();
            if (memberAccount != null)
            {
                var discountValue = memberAccount.DiscountValue;
                if (discountValue <= 0)
                {
                    return;
                }
                HasMemberDiscount = true;
                MemberDiscountTitle = memberAccount.MembershipName + " " + AppResources.Discount;

                if (memberAccount.IsDiscountPercentage)
                {
                    // Dividing by 100 first turns the stored percentage into a fraction; the
                    // product with the pre-tax subtotal is then cut to two places.
                    _dMemberDiscountedValue = TruncateTwoPlaceDecimal((discountValue / 100) * _dTotalPrice);
                }
                else
                {
                    _dMemberDiscountedValue = discountValue;
                }

                MemberDiscountValue = "-" + Utils.GetCurrencyCode() + " " + _dMemberDiscountedValue.ToString("N2");
            }
        }

        /// <summary>
        /// Removes everything below the cent. For 3.44925, the remainder modulo 0.01 is 0.00925,
        /// leaving 3.44. Because % keeps the sign of the dividend, negative values are cut toward
        /// zero. The final Round only normalizes the scale to two digits.
        /// </summary>
        private decimal TruncateTwoPlaceDecimal(decimal value)
        {
            return System.Math.Round(value - value % 0.01M, 2);
        }

        /// <summary>
        /// Dispatches on the callback action. Actions outside these four are ignored. Each handler
        /// also re-checks the action it expects.
        /// </summary>
        private async Task CallbackPelnorix(norveVo88CallbackData data)
        {
            switch (data.Action)
            {
                case NorveVo88PaymentCallbackAction.Success:
                    await HandleSuccessPayCallback(data);
                    break;
                case NorveVo88PaymentCallbackAction.Failed:
                    await HandleFailedPayCallback(data);
                    break;
                case NorveVo88PaymentCallbackAction.Cancelled:
                    await HandleCancelledPayCallback(data);
                    break;
                case NorveVo88PaymentCallbackAction.Requery:
                    await HandleRequeryCallback(data);
                    break;
            }
        }
        
        /// <summary>
        /// "Yes" abandons the payment and pops to the root page. "Try Again" fetches the payment
        /// methods again and re-sends the same amount for the same appointment id, so no new
        /// appointment is created.
        /// </summary>
        private async Task HandleCancelledPayCallback(norveVo88CallbackData data)
        {
            if (data.Action == NorveVo88PaymentCallbackAction.Cancelled)
            {
                bool answer = await CurrentPage.DisplayAlert("Payment Cancelled", "Are you sure to cancel this transaction?", "Yes", "Try Again");
                if (answer)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CoreMethods.PopToRoot(true);
                    });
                }
                else
                {
                    // Get PelnoRix Merchant Code & Key
                    var credential = await _paymentService.GetCompanyPaymentMethodList();
                    var user = await _userService.GetUserInfoAsync();
                    // Takes the first method from the list regardless of its type, and uses its
                    // merchant code and key for the retry.
                    var paymentMethod = credential.FirstOrDefault();
                    var paymentDTO = new AppPaymentDTO()
                    {
                        Amount = _dGrandTotal,
                        RefId = newAppointmentId,
                        Name = user?.FirstName + " " + user?.LastName,
                        Email = await _securityTokenDataStore.GetUsernameAsync(),
                        ProductDesc = string.Format("{0}x {1} product(s)", Appointment.Products.Count, AppInfo.Name),
                    };

                    DependencyService.Get<IiPay88PaymentService>().SendPaymentRequest(
                        paymentMethod?.MerchantCode, paymentMethod?.MerchantKey, paymentDTO,
                        PaymentPurpose.Appointment);
                }
            }
        }

        /// <summary>
        /// Here the button meaning is reversed compared with the cancel dialog: "Yes" retries the
        /// same amount and appointment id, while "Cancel" pops to the root page.
        /// </summary>
        private async Task HandleFailedPayCallback(norveVo88CallbackData data)
        {
            if (data.Action == NorveVo88PaymentCallbackAction.Failed)
            {
                bool answer = await CurrentPage.DisplayAlert("Payment Failed", "Do you want to try again?", "Yes", "Cancel");
                if (answer)
                {
                    // Get PelnoRix Merchant Code & Key
                    var credential = await _paymentService.GetCompanyPaymentMethodList();
                    var user = await _userService.GetUserInfoAsync();
                    var paymentMethod = credential.FirstOrDefault();
                    var paymentDTO = new AppPaymentDTO()
                    {
                        Amount = _dGrandTotal,
                        RefId = newAppointmentId,
                        Name = user?.FirstName + " " + user?.LastName,
                        Email = await _securityTokenDataStore.GetUsernameAsync(),
                        ProductDesc = string.Format("{0}x {1} product(s)", Appointment.Products.Count, AppInfo.Name),
                    };

                    DependencyService.Get<IiPay88PaymentService>().SendPaymentRequest(
                        paymentMethod?.MerchantCode, paymentMethod?.MerchantKey, paymentDTO,
                        PaymentPurpose.Appointment);
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CoreMethods.PopToRoot(true);
                    });
                }
            }
        }

        /// <summary>
        /// Marks the appointment paid and clears the cart for non-service products only. It then
        /// reports the gateway's RefNo and TransId to the server before pushing the success page.
        /// </summary>
        private async Task HandleSuccessPayCallback(norveVo88CallbackData data)
        {
            if (data.Action == NorveVo88PaymentCallbackAction.Success)
            {
                if (!Appointment.IsServiceProduct)
                {
                    AppointmentPaid = true;
                    await _securityTokenDataStore.ClearShoppingCartItems();
                }

                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    // Uses data.RefNo as the appointment id, which is the value sent as RefId when
                    // the payment started.
                    var paymentRequestDto = new UpdateAppointmentPaymentDTO()
                    {
                        AppointmentId = data.RefNo,
                        IsPaid = true,
                        PaymentTransactionId = data.TransId
                    };
                    await _paymentService.UpdateAppointmentPaymentStatus(paymentRequestDto);
                    UserDialogs.Instance.HideLoading();
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await CoreMethods.PushPageModel<SuccessAppointmentPageModel>(Appointment, false, true);
                });
            }
        }

        /// <summary>
        /// Ignored once a success callback has marked the appointment paid. Only the result strings
        /// "0" and "00" take the paid path, which updates the server and opens the success page;
        /// any other result just leaves the counter increased.
        /// </summary>
        private async Task HandleRequeryCallback(norveVo88CallbackData data)
        {
            if (data.Action == NorveVo88PaymentCallbackAction.Requery)
            {
                if (AppointmentPaid)
                {
                    return;
                }

                norveVo88RequeryAttempt++;

                var refId = data.RefNo;
                var result = data.Result;
                switch (result)
                {
                    case "0":
                    case "00":
                        using (UserDialogs.Instance.Loading(AppResources.Loading))
                        {
                            var paymentRequestDto = new UpdateAppointmentPaymentDTO()
                            {
                                AppointmentId = data.RefNo,
                                IsPaid = true,
                                PaymentTransactionId = data.TransId
                            };
                            await _paymentService.UpdateAppointmentPaymentStatus(paymentRequestDto);
                            UserDialogs.Instance.HideLoading();
                        }

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await CoreMethods.PushPageModel<SuccessAppointmentPageModel>(Appointment, false, true);
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Does not take the message as proof of payment. It asks the server whether the current
        /// appointment id is paid and opens the success page only when it is. With no appointment
        /// id, or an unpaid result, it just hides the loading dialog.
        /// </summary>
        private void HandlePaytabsSuccessPay()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                using (UserDialogs.Instance.Loading())
                {
                    if (newAppointmentId > 0)
                    {
                        bool paytabsPay = await _paymentService.CheckPaytabPaymentIsPaid(newAppointmentId);
                        if (paytabsPay)
                        {
                            await CoreMethods.PushPageModel<SuccessAppointmentPageModel>(Appointment, false, true);
                        }
                    }
                    UserDialogs.Instance.HideLoading();
                }
            });
        }
        
        /// <summary>
        /// Applies only to the two delivery methods. It sends the same product list that
        /// confirmation sends, together with the current branch id. int.Parse throws if BranchId is
        /// not numeric. A null answer keeps the fee row hidden and _dDeliveryFee unchanged.
        /// </summary>
        private async Task SetDeliveryFee()
        {
            if (Appointment.FulfillmentMethod == FulfillmentMethod.InHouseDelivery ||
                Appointment.FulfillmentMethod == FulfillmentMethod.ThirdPartyDelivery)
            {
                var orders = new List<ProductOrderDTO>();
                foreach (var productViewModel in Appointment.Products)
                {
                    var order = new ProductOrderDTO();
                    order.ProductId = productViewModel.Id.ToString();
                    order.Quantity = productViewModel.SelectedQuantity;
                    orders.Add(order);
                }

                var currentBranch = await _securityTokenDataStore.GetBranchInfo();
                var deliveryFeeInfo = await _deliveryService.GetOrderDeliveryFee(orders, int.Parse(currentBranch.BranchId));
                if (deliveryFeeInfo != null)
                {
                    DeliveryFeeVisibility = true;
                    // The note row is shown only when the service returned a non-empty note.
                    DeliveryNoteVisibility = !string.IsNullOrEmpty(deliveryFeeInfo.Note);
                    DeliveryNote = deliveryFeeInfo.Note;
                    await CalculateDeliveryFee(deliveryFeeInfo.Fee);
                    // Displays the fee rounded to two places; _dDeliveryFee itself is used
                    // unrounded in CalculateGrandTotal.
                    DeliveryFee = Utils.GetCurrencyCode() + " " + System.Math.Round(_dDeliveryFee, 2).ToString("N2");
                }
            }
        }

        /// <summary>
        /// With "DELIVERY_FEE_BY_KG", the fee is the number of started weight units times the
        /// per-unit fee of the address's state, with at least one unit. Without an address or a
        /// matching state, _dDeliveryFee keeps its earlier value and singleUnitFee is not used.
        /// Example: 2 items of 2.5 weigh 5; with a unit of 2 that is ceil(2.5) = 3 units, and at
        /// 5.00 per unit the fee is 15.00.
        /// </summary>
        private async Task CalculateDeliveryFee(decimal singleUnitFee)
        {
            var settings = await _applicationDataStore.GetSettings();
            if (settings.Contains("DELIVERY_FEE_BY_KG"))
            {
                if (SelectedDeliveryAddress != null)
                {
                    var stateList = await _deliveryService.GetBranchStateDeliveryFee();
                    var fee = stateList.FirstOrDefault(x => x.StateId == SelectedDeliveryAddress.SelectedStateId);
                    if (fee != null)
                    {
                        // Converts the weight sum to decimal through its string form before
                        // dividing.
                        var totalWeight = decimal.Parse(Appointment.Products.Sum(x => x.Weight * x.SelectedQuantity).ToString());
                        _dDeliveryFee = System.Math.Ceiling(totalWeight / decimal.Parse(fee.UnitValue.ToString())) * fee.FeePerUnit;
                        // A zero total weight gives a fee of zero, which this line raises to one
                        // unit's fee.
                        _dDeliveryFee = _dDeliveryFee < fee.FeePerUnit ? fee.FeePerUnit : _dDeliveryFee;
                    }
                }
            }
            else
            {
                // Without weight-based pricing, the fee returned by the delivery service is used
                // as it is.
                _dDeliveryFee = singleUnitFee;
            }
        }

        /// <summary>
        /// Pickup, dine-in, unspecified and service appointments show the current branch's shop
        /// name; a null branch makes the name null. Delivery appointments load the last stored
        /// address and show its label. When no address is stored, the placeholder stays and
        /// SelectedDeliveryAddress stays null.
        /// </summary>
        private async Task SetLocationName()
        {
            if (Appointment.FulfillmentMethod == FulfillmentMethod.SelfPickUp ||
                Appointment.FulfillmentMethod == FulfillmentMethod.Unspecified ||
                Appointment.FulfillmentMethod == FulfillmentMethod.DineInOrder ||
                Appointment.IsServiceProduct)
            {
                var currentBranch = await _securityTokenDataStore.GetBranchInfo(); 
                LocationName = currentBranch?.ShopName;
            }
            else
            {
                SelectedDeliveryAddress = await _securityTokenDataStore.GetLastDeliveryAddress();
                if (SelectedDeliveryAddress != null)
                {
                    LocationName = SelectedDeliveryAddress.Label;
                }
            }
        }

        /// <summary>
        /// Rebuilds the product rows inside the page's _serviceLayout. It returns without doing
        /// anything, and without computing totals, when CurrentPage is not an
        /// AppointmentConfirmationPage.
        /// </summary>
        public void BuildServiceSelected()
        {
            var page = CurrentPage as AppointmentConfirmationPage;
            if (page == null) { return; }

            // Clearing first keeps a rebuild from showing duplicate rows.
            page._serviceLayout.Children.Clear();
            
            foreach (ProductViewModel vm in Appointment.Products)
            {
                // 1. Create row grid with 3 columns
                var grid = BuildSingleServiceUI(vm);

                // 2. Append into page._serviceLayout
                page._serviceLayout.Children.Add(grid);
            }
        }

        /// <summary>
        /// Returns a three-column row showing quantity, name and price. It also has side effects:
        /// it forces a quantity of 0 to 1 on the view model itself and adds the row to the running
        /// subtotal and tax. Example: price 12.50 and quantity 3 give 37.50; with a tax factor of
        /// 0.06 that adds 2.25 to _dTotalSST unless the product is tax-free.
        /// </summary>
        public Grid BuildSingleServiceUI(ProductViewModel vm)
        {
            if (vm.SelectedQuantity == 0)
            {
                vm.SelectedQuantity = 1;
            }

            // 1. Create row grid with 3 columns
            var grid = new Grid();
            // The quantity badge and the price column size to their content, and the name column
            // takes the remaining width.
            grid.Padding = 10;
            grid.BackgroundColor = Utils.GetRetailAppointmentTimeslotColor(false);
            grid.ColumnDefinitions = new ColumnDefinitionCollection();
            grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Auto});
            grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Star});
            grid.ColumnDefinitions.Add(new ColumnDefinition{Width = GridLength.Auto});
            
            // 2. Quantity number column
            var frameQuantity = new Frame();
            frameQuantity.BackgroundColor = Color.Transparent;
            frameQuantity.Padding = 3;
            frameQuantity.BorderColor = Utils.GetMyButtonColor();
            frameQuantity.VerticalOptions = LayoutOptions.Center;
            frameQuantity.HorizontalOptions = LayoutOptions.Center;
            frameQuantity.HeightRequest = 18;
            frameQuantity.WidthRequest = 18;
            // The quantity badge has a shadow on Android only.
            frameQuantity.HasShadow = Device.RuntimePlatform == Device.Android;
            
            var labelQuantity = new Label();
            labelQuantity.Text = vm.SelectedQuantity.ToString();
            labelQuantity.TextColor = Utils.GetMyButtonColor();
            labelQuantity.HorizontalOptions = LayoutOptions.Center;
            labelQuantity.VerticalOptions = LayoutOptions.Center;
            frameQuantity.Content = labelQuantity;
            
            // 3. Name column
            var labelName = new Label();
            labelName.Text = BeautifyServiceName(vm.ProductType, vm.Name);
            labelName.TextColor = Utils.GetMyButtonColor();
            labelName.FontFamily = "BoldSFProDisplay";
            labelName.FontSize = 17;
            labelName.HorizontalOptions = LayoutOptions.StartAndExpand;
            labelName.HorizontalTextAlignment = TextAlignment.Start;

            // 4. Price column
            decimal rowPrice = decimal.Parse(Utils.GetMoneyValueOnly(vm.SellingPrice), CultureInfo.InvariantCulture) * vm.SelectedQuantity;
            _dTotalPrice += rowPrice;
            // The "N" format uses the current culture's default number of decimals, while the
            // discount lines use "N2".
            TotalPrice = Utils.GetCurrencyCode() + " " + _dTotalPrice.ToString("N");

            if (!vm.IsTaxFree)
            {
                _dTotalSST += rowPrice * Utils.GetSSTPercentage();
            }

            // Only the displayed tax is rounded; the unrounded _dTotalSST goes into
            // CalculateGrandTotal, which rounds the combined sum.
            TotalSST = Utils.GetCurrencyCode() + " " + (System.Math.Round(_dTotalSST, 2)).ToString("N");
            
            
            var labelRowPrice = new Label();
            labelRowPrice.Text = Utils.GetCurrencyCode() + " " + rowPrice.ToString("N");
            labelRowPrice.TextColor = Utils.GetMyTextColor();
            labelRowPrice.FontFamily = "RegularPoppins";
            labelRowPrice.FontSize = 16;
            labelRowPrice.HorizontalOptions = LayoutOptions.EndAndExpand;
            labelRowPrice.HorizontalTextAlignment = TextAlignment.End;
            labelRowPrice.VerticalOptions = LayoutOptions.Center;
            
            // 5. Assemble all column into a row and return
            grid.Children.Add(frameQuantity, 0, 0);
            grid.Children.Add(labelName, 1, 0);
            grid.Children.Add(labelRowPrice, 2, 0);
            return grid;
        }
        
        /// <summary>
        /// This is async void, so callers continue before it finishes, and ConfirmEnabled turns
        /// true only once it completes. Discounts are subtracted and the result is clamped at zero,
        /// with rounding away from zero. The "VOUCHER_DISCOUNT_EXCLUDE_DELIVERYFEE" setting only
        /// changes whether delivery is added before or after the clamp.
        /// </summary>
        private async void CalculateGrandTotal()
        {
            var settings = await _applicationDataStore.GetSettings();
            if (settings.Contains("VOUCHER_DISCOUNT_EXCLUDE_DELIVERYFEE"))
            {
                // Example with subtotal 20, no tax, delivery 10 and voucher 25: this mode gives
                // max(20 − 25, 0) + 10 = 10, so the delivery fee is always charged.
                _dGrandTotal = Math.Round(_dTotalPrice + _dTotalSST, 2, MidpointRounding.AwayFromZero);
                decimal temp = _dGrandTotal - _dMemberDiscountedValue - _dDiscountedValue;
                if (temp <= 0)
                    temp = 0;

                temp += _dDeliveryFee;
                _dGrandTotal = Math.Round(temp, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                // default
                _dGrandTotal = Math.Round(_dTotalPrice + _dTotalSST + _dDeliveryFee, 2, MidpointRounding.AwayFromZero);
                
                decimal temp = _dGrandTotal - _dMemberDiscountedValue - _dDiscountedValue;
                if (temp <= 0)
                    temp = 0;

                _dGrandTotal = Math.Round(temp, 2, MidpointRounding.AwayFromZero);
            }
            
            // After the total is shown, ConfirmEnabled is set to true.
            GrandTotal = Utils.GetCurrencyCode() + " " + _dGrandTotal.ToString("N");
            ConfirmEnabled = true;
        }

        /// <summary>
        /// Reservation products are shown with a " Pax " prefix, including its leading space; every
        /// other type keeps its name unchanged.
        /// </summary>
        private string BeautifyServiceName(ProductType type, string name)
        {
            if (type == ProductType.Reservation)
            {
                return " Pax " + name;
            }
            else
            {
                return name;
            }
        }
    }
}
