/*
 * Loads the signed-in user's appointment vouchers from the company service and shows them as a
 * bindable list. Expired vouchers are left out. A refresh command and each page appearance rebuild
 * the list. A QR command opens a popup for one voucher. Loyalty vouchers show their raw code, and
 * other vouchers show a JSON payload that also carries the user's sub. Any popups still open are
 * closed when the page disappears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.DTO.Voucher;
using VisitorUserApp.Enum;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Settings
{
    public class MyVoucherListPageModel : BasePageModel
    {
        #region Fields
        private readonly ICompanyService _companyService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        private ICommand _refreshVoucherListCommand;
        private ICommand _popQrCodeCommand;
        private bool _isListRefreshing;
        /// <summary>
        /// Starts as an empty collection so bindings have a non-null list before the first load
        /// finishes.
        /// </summary>
        private ObservableCollection<AppointmentVoucherViewModel> _vouchers = new ObservableCollection<AppointmentVoucherViewModel>();
        #endregion

        #region Properties
        public ICommand RefreshVoucherListCommand
        {
            get => _refreshVoucherListCommand;
            set
            {
                // Skipping an equal value avoids raising PropertyChanged again, which would make
                // bound controls update for nothing.
                if (Equals(_refreshVoucherListCommand, value))
                {
                    return;
                }

                _refreshVoucherListCommand = value;
                RaisePropertyChanged(nameof(RefreshVoucherListCommand));
            }
        }

        public ICommand PopQrCodeCommand
        {
            get => _popQrCodeCommand;
            set
            {
                if (Equals(_popQrCodeCommand, value))
                {
                    return;
                }

                _popQrCodeCommand = value;
                RaisePropertyChanged(nameof(PopQrCodeCommand));
            }
        }

        public bool IsListRefreshing
        {
            get => _isListRefreshing; set
            {
                if (_isListRefreshing == value)
                {
                    return;
                }
                _isListRefreshing = value;
                RaisePropertyChanged(nameof(IsListRefreshing));
            }
        }

        public ObservableCollection<AppointmentVoucherViewModel> Vouchers
        {
            get => _vouchers;
            set
            {
                // ObservableCollection uses reference equality, so each new collection from
                // GetVoucher always raises the change.
                if (Equals(Vouchers, value))
                {
                    return;
                }

                _vouchers = value;
                RaisePropertyChanged(nameof(Vouchers));
            }
        }
        #endregion

        #region Constructor
        public MyVoucherListPageModel(ICompanyService companyService,
            ISecurityTokenDataStore securityTokenDataStore)
        {
            _companyService = companyService;
            _securityTokenDataStore = securityTokenDataStore;

            // Bound to the list's pull-to-refresh; GetVoucher resets IsListRefreshing when it
            // finishes.
            RefreshVoucherListCommand = new Command(async () =>
            {
                await GetVoucher();
            });

            // The parameter is the tapped item's CommandParameter; a value that is not an
            // AppointmentVoucherViewModel throws on the cast.
            PopQrCodeCommand = new Command(async (Voucher) =>
            {
                await PopQrCodeAsync((AppointmentVoucherViewModel)Voucher);
            });
        }

        /// <summary>
        /// Reloads on every appearance, so returning to the page picks up newly issued or newly
        /// expired vouchers.
        /// </summary>
        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            await GetVoucher();
        }
        #endregion

        #region Methods
        private async Task PopQrCodeAsync(AppointmentVoucherViewModel voucher)
        {
            // PressEnabled acts as a re-entry guard, so quick repeated taps open only one popup
            // until the push completes.
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            string Code = null;
            if(voucher.VoucherType == VoucherType.Loyalty)
            {
                Code = voucher.Code;
            }
            else
            {
                // Non-loyalty vouchers encode the user's sub with the code, so the QR payload ties
                // the voucher to this user.
                var mSub = await _securityTokenDataStore.GetUserSubAsync();
                var voucherQRDTO = new VoucherQRDTO() { AppSub = mSub, QRCode = voucher.Code };
                Code = JsonConvert.SerializeObject(voucherQRDTO);
            }

            await PopupNavigation.Instance.PushAsync(new QrCodePopupPage(Code), true);
            PressEnabled = true;
        }

        private async Task GetVoucher()
        {
            // The using block disposes the loading dialog even if the service call throws.
            using (UserDialogs.Instance.Loading(AppResources.Loading, null, null, true))
            {
                var temp = new List<AppointmentVoucherViewModel>();
                var vouchers = await _companyService.GetUserCompanyAppointmentVoucher();
                foreach (var item in vouchers)
                {
                    // G29 drops trailing decimal zeros, so a percentage value of 10.50 gives
                    // "10.5% Discount", and a fixed value of 5.00 gives the currency code followed
                    // by "5 OFF".
                    var appointmentVoucherViewModel = new AppointmentVoucherViewModel
                    {
                        Title = item.IsPencentage ?
                        $"{item.DiscountValue:G29}% Discount" : $"{Utils.GetCurrencyCode()}{item.DiscountValue:G29} OFF",
                        Code = item.Code,
                    };
                    // A minimum-spend line appears only for a positive value, so zero means no
                    // minimum.
                    if (item.MinSpendValue > decimal.Zero)
                    {
                        appointmentVoucherViewModel.MinSpendText = $"(Min.Spend {Utils.GetCurrencyCode()}{item.MinSpendValue:G29})";
                    }
                    appointmentVoucherViewModel.CompanyBranchName = item.CompanyBranchName;
                    appointmentVoucherViewModel.VoucherType = item.VoucherType;
                    if (item.ExpiredAt.HasValue)
                    {
                        appointmentVoucherViewModel.ExpiredAtDateTime = (DateTime)item.ExpiredAt;
                        appointmentVoucherViewModel.ExpiredAtDisplay = $"{AppResources.ValidTill}: {item.ExpiredAt.Value.ToString("dd-MMM-yyyy")}";
                    }
                    else
                    {
                        appointmentVoucherViewModel.ExpiredAtDateTime = null;
                        appointmentVoucherViewModel.ExpiredAtDisplay = AppResources.NoExpired;
                    }
                    // The expiry test is strict and uses local time, so a voucher is dropped only
                    // once DateTime.Now is past ExpiredAt. Vouchers with no expiry are always
                    // kept.
                    if (item.ExpiredAt != null)
                    {
                        if (DateTime.Now > item.ExpiredAt)
                        {
                            continue;
                        }
                    }
                    temp.Add(appointmentVoucherViewModel);
                }
                // Clears the pull-to-refresh spinner whether the load came from the refresh
                // command or from the page appearing.
                IsListRefreshing = false;
                Vouchers = new ObservableCollection<AppointmentVoucherViewModel>(temp);

                UserDialogs.Instance.HideLoading();
            }
        }

        protected async override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Closes an open QR popup so it does not stay on screen over the next page.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
        }
        #endregion
    }
}
