/*
 * Presents a membership's benefits and prices and runs its paid sign-up. Init takes a
 * MembershipViewModel, and each time the view appears its original and selling prices are prefixed
 * with a currency code. Join Now sends guests to a login prompt. Otherwise it takes the company's
 * first payment method and, only when that method is pelnoRix, records a sign-up transaction,
 * subscribes to the "PELNORIX" message and hands a payment request to the platform payment
 * service. The gateway's answer arrives through that message: a success, or a requery whose result
 * is "0" or "00", marks the transaction paid and opens the payment-success page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.pelnoRix;
using VisitorUserApp.DTO.Membership;
using VisitorUserApp.DTO.Payment;
using VisitorUserApp.Enum;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Membership;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Membership
{
    public class VIPBenefitsPageModel : BasePageModel
    {
        #region Attributes
        private readonly IMembershipService _membershipService;
        private readonly IUserService _userService;
        private readonly IPaymentService _paymentService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        /// <summary>
        /// Id returned by AddNewSignUpTransaction for the current join attempt; a value above zero
        /// means the payment request was sent.
        /// </summary>
        private int _newTransactionId;
        #endregion

        #region PropertyBinding
        private ICommand _joinNowCommand;
        public ICommand JoinNowCommand
        {
            get { return _joinNowCommand; }
            set
            {
                if (Equals(_joinNowCommand, value))
                {
                    return;
                }
                _joinNowCommand = value;
                RaisePropertyChanged("JoinNowCommand");
            }
        }

        private string _headerText;
        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                if (string.Equals(_headerText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _headerText = value;
                RaisePropertyChanged("HeaderText");
            }
        }

        private MembershipViewModel _membership;
        public MembershipViewModel Membership
        {
            get { return _membership; }
            set
            {
                if (Equals(_membership, value))
                {
                    return;
                }
                _membership = value;
                RaisePropertyChanged("Membership");
            }
        }

        /// <summary>
        /// Starts as an empty list, so bindings have a non-null source before Init runs.
        /// </summary>
        private List<BenefitsViewModel> _memberBenefits = new List<BenefitsViewModel>();
        public List<BenefitsViewModel> MemberBenefits
        {
            get => _memberBenefits;
            set
            {
                if (Equals(MemberBenefits, value))
                {
                    return;
                }
                _memberBenefits = value;
                RaisePropertyChanged("MemberBenefits");
            }
        }
        private bool _isOriginalPriceShow;
        public bool IsOriginalPriceShow
        {
            get { return _isOriginalPriceShow; }
            set
            {
                if (_isOriginalPriceShow == value)
                {
                    return;
                }

                _isOriginalPriceShow = value;
                RaisePropertyChanged("IsOriginalPriceShow");
            }
        }
        private bool _isPromotionPriceShow;
        public bool IsPromotionPriceShow
        {
            get { return _isPromotionPriceShow; }
            set
            {
                if (_isPromotionPriceShow == value)
                {
                    return;
                }

                _isPromotionPriceShow = value;
                RaisePropertyChanged("IsPromotionPriceShow");
            }
        }
        private string _originalPrice;
        public string OriginalPrice
        {
            get { return _originalPrice; }
            set
            {
                if (string.Equals(_originalPrice, value, StringComparison.Ordinal))
                {
                    return;
                }

                _originalPrice = value;
                RaisePropertyChanged("OriginalPrice");
            }
        }
        private string _promotionPrice;
        public string PromotionPrice
        {
            get { return _promotionPrice; }
            set
            {
                if (string.Equals(_promotionPrice, value, StringComparison.Ordinal))
                {
                    return;
                }

                _promotionPrice = value;
                RaisePropertyChanged("PromotionPrice");
            }
        }
        #endregion

        #region Constructor
        public VIPBenefitsPageModel(IPaymentService paymentService,IUserService userService, ISecurityTokenDataStore securityTokenDataStore, IMembershipService memebershipService)
        {
            _membershipService = memebershipService;
            _securityTokenDataStore = securityTokenDataStore;
            _userService = userService;
            _paymentService = paymentService;
            // Tapping runs JoinNowAsync; repeat taps during a run are dropped by the PressEnabled
            // guard inside it.
            JoinNowCommand = new Command(async () => await JoinNowAsync());
        }
        #endregion

        #region Command
        /// <summary>
        /// Any argument that is not a MembershipViewModel, including null, leaves all properties
        /// unchanged.
        /// </summary>
        public override void Init(object membership)
        {
            if (membership != null && membership is MembershipViewModel)
            {
                this.Membership = membership as MembershipViewModel;
                MemberBenefits = this.Membership.MemberBenefits;
                // For example, a membership named Gold yields "Join Gold".
                HeaderText = $"Join " + this.Membership.Name;
            }
        }

        /// <summary>
        /// Relies on Init having set Membership, since SetMemberPrice reads its prices.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            SetMemberPrice();
        }

        /// <summary>
        /// A flag is true only for a non-empty price string. When a flag is false, the matching
        /// display string keeps whatever value it had before.
        /// </summary>
        private void SetMemberPrice()
        {
            IsOriginalPriceShow = !string.IsNullOrEmpty(Membership.OriginalPrice);
            IsPromotionPriceShow = !string.IsNullOrEmpty(Membership.SellingPrice);

            // Produces the currency code from Utils followed by the raw price text, with nothing
            // between them.
            if (IsOriginalPriceShow)
                OriginalPrice = Utils.GetCurrencyCode() + Membership.OriginalPrice;
            if (IsPromotionPriceShow)
                PromotionPrice = Utils.GetCurrencyCode() + Membership.SellingPrice;
        }

        private async Task JoinNowAsync()
        {
            // An empty user sub is treated as a guest. DisplayAlert returns true only for the OK
            // button, which starts the login flow; either way the method stops here.
            if (string.IsNullOrEmpty(await _securityTokenDataStore.GetUserSubAsync()))
            {
                var LoginRequiredResult = await Application.Current.MainPage.DisplayAlert(AppResources.LoginRequired, AppResources.LoginToCont, AppResources.OK, AppResources.NotNow);
                if (LoginRequiredResult)
                {
                    Utils.GoLoginFromGuest();
                }
                return;
            }

            // Prevents a second tap from starting another transaction while one is in progress;
            // the finally block below re-enables it.
            if (!PressEnabled)
            {
                return;
            }
            PressEnabled = false; //disabled , clicked 

            try
            {
                // Only the first listed payment method is considered. If the list is empty or the
                // first method is not pelnoRix, nothing happens and no message is shown.
                var paymentMethods = await _paymentService.GetCompanyPaymentMethodList();
                var payMethod = paymentMethods.FirstOrDefault();
                if (payMethod != null)
                {
                    if (payMethod.PaymentMethodEnum == Enum.PaymentMethodEnum.pelnoRix)
                    {
                        var signUpDto = new SignupMembershipDTO();
                        signUpDto.AppSub = await _securityTokenDataStore.GetUserSubAsync();
                        // Invariant culture makes '.' the decimal separator regardless of device
                        // locale. A string that still fails to parse throws, and the catch below
                        // shows its message.
                        signUpDto.GrandTotal = decimal.Parse(Utils.GetMoneyValueOnly(this.Membership.SellingPrice), CultureInfo.InvariantCulture);
                        signUpDto.MembershipId = this.Membership.Id;
                        this._newTransactionId = await _membershipService.AddNewSignUpTransaction(signUpDto);

                        // A transaction id of zero or less stops the flow without starting
                        // payment.
                        if (this._newTransactionId > 0)
                        {
                            // Unsubscribing first keeps repeated join attempts from stacking
                            // several handlers for the same message.
                            MessagingCenter.Unsubscribe<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX");
                            MessagingCenter.Subscribe<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", async (sender, args) => { await CallbackPelnorix(args); });
                            // Only sends the request; the outcome comes back later through the
                            // "PELNORIX" subscription.
                            await StartNorvevo88Payment(payMethod, signUpDto.GrandTotal, this._newTransactionId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is shown as an alert with an empty title and the
                // exception text.
                await Application.Current.MainPage.DisplayAlert(string.Empty, ex.Message, AppResources.OK);
            }
            finally
            {
                PressEnabled = true; // enabled after clicked
            }
        }

        private async Task StartNorvevo88Payment(CompanyPaymentMethodDTO paymentMethod, decimal total, int refId)
        {
            // If this returns null, Name below becomes a single space, because null parts
            // concatenate as empty strings.
            UserDTO user = await _userService.GetUserInfoAsync();

            // RefId carries the sign-up transaction id, which the callbacks later read back as
            // RefNo to identify the transaction to mark paid.
            AppPaymentDTO appPayment = new AppPaymentDTO
            {
                Amount = total,
                RefId = refId,
                Name = user?.FirstName + " " + user?.LastName,
                Email = await _securityTokenDataStore.GetUsernameAsync(),
                ProductDesc = "Membership"
            };

            // Uses the globally registered payment service instance and passes the method's
            // merchant code and key, or null for both if paymentMethod is null.
            DependencyService.Get<IiPay88PaymentService>(Xamarin.Forms.DependencyFetchTarget.GlobalInstance)
                .SendPaymentRequest(paymentMethod?.MerchantCode, paymentMethod?.MerchantKey, appPayment,  Enum.PaymentPurpose.Membership);
        }
        #endregion

        #region Pelnorix

        /// <summary>
        /// Unsubscribes first, so each subscription handles one callback. Actions other than the
        /// three listed fall through the switch with no effect.
        /// </summary>
        private async Task CallbackPelnorix(norveVo88CallbackData data)
        {
            MessagingCenter.Unsubscribe<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX");
            switch (data.Action)
            {
                case NorveVo88PaymentCallbackAction.Success:
                    await HandleSuccessPayCallback(data);
                    break;
                case NorveVo88PaymentCallbackAction.Requery:
                    await HandleRequeryCallback(data);
                    break;
                case NorveVo88PaymentCallbackAction.Cancelled:
                    await HandleCancelledPayCallback(data);
                    break;
            }
        }

        private async Task mockPay(string memberTransactionId)
        {
            var updatePayment = new UpdateMembershipPaymentDTO
            {
                MembershipTransactionId = memberTransactionId,
                IsPaid = true,
                AppSub = await _securityTokenDataStore.GetUserSubAsync(),
                PaymentTransactionId = "test mock pay",
            };

            if (await _membershipService.UpdatePaymentStatus(updatePayment) > 0)
            {
                Device.BeginInvokeOnMainThread(async () => await CoreMethods.PushPageModel<MembershipPaymentSuccessfulPageModel>(Membership, false, true));
            }
        }

        private async Task HandleCancelledPayCallback(norveVo88CallbackData data)
        {
        }

        private async Task HandleSuccessPayCallback(norveVo88CallbackData data)
        {
            // Re-checks the action, so this path only proceeds on a success callback.
            if (data.Action == NorveVo88PaymentCallbackAction.Success)
            {
                // The loading indicator stays up for the whole status update; the using block
                // disposes it even if the update throws.
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    // RefNo identifies the sign-up transaction and TransId is the gateway's own
                    // transaction id.
                    var updatePayment = new UpdateMembershipPaymentDTO
                    {
                        MembershipTransactionId = data.RefNo,
                        IsPaid = true,
                        AppSub = await _securityTokenDataStore.GetUserSubAsync(),
                        PaymentTransactionId = data.TransId,
                    };

                    // A return of zero or less is treated as not updated: the user stays on this
                    // page and no message is shown.
                    if (await _membershipService.UpdatePaymentStatus(updatePayment) > 0)
                    {
                        // The push is dispatched to the UI thread; it passes Membership as page
                        // data, without a modal and with animation.
                        Device.BeginInvokeOnMainThread(async () => await CoreMethods.PushPageModel<MembershipPaymentSuccessfulPageModel>(Membership, false, true));
                    }
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        private async Task HandleRequeryCallback(norveVo88CallbackData data)
        {
            // A requery counts as paid only when its result is "0" or "00"; any other result, for
            // example "1", leaves the transaction unpaid and shows nothing.
            if (data.Action == NorveVo88PaymentCallbackAction.Requery)
            {
                var result = data.Result;
                if (result == "0" || result == "00") // result zero is also Success
                {
                    using (UserDialogs.Instance.Loading(AppResources.Loading))
                    {
                        // Builds the same update as the success path, using RefNo and TransId from
                        // the requery data.
                        var updatePayment = new UpdateMembershipPaymentDTO
                        {
                            MembershipTransactionId = data.RefNo,
                            IsPaid = true,
                            AppSub = await _securityTokenDataStore.GetUserSubAsync(),
                            PaymentTransactionId = data.TransId,
                        };

                        if (await _membershipService.UpdatePaymentStatus(updatePayment) > 0)
                        {
                            Device.BeginInvokeOnMainThread(async () => await CoreMethods.PushPageModel<MembershipPaymentSuccessfulPageModel>(Membership, false, true));
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }

        }
        #endregion

    }
}
