/*
 * Loads the user's appointment vouchers from the company service each time the page appears. Each
 * voucher becomes a display view model with formatted discount, minimum spend and expiry text, and
 * vouchers whose expiry has passed are dropped before the bound list is replaced. The select
 * command reads SelectedVoucher, so that property must be set first. The command then clears the
 * selection and pops the page, returning the chosen voucher.
 */
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Menu
{
	public class SelectProductVoucherPageModel : BasePageModel
	{
        private readonly ICompanyService _companyService;

        #region SelectVoucherCommand
        ICommand _SelectVoucherCommand;
        public ICommand SelectVoucherCommand
        {
            get { return _SelectVoucherCommand; }
            set
            {
                if (object.Equals(_SelectVoucherCommand, value))
                    return;

                _SelectVoucherCommand = value;
                RaisePropertyChanged("SelectVoucherCommand");
            }
        }
        #endregion
        #region SelectedVoucher
        AppointmentVoucherViewModel _SelectedVoucher;
        public AppointmentVoucherViewModel SelectedVoucher
        {
            get { return _SelectedVoucher; }
            set
            {
                if (object.Equals(_SelectedVoucher, value))
                    return;

                _SelectedVoucher = value;
                RaisePropertyChanged("SelectedVoucher");
            }
        }
        #endregion
        #region Vouchers
        ObservableCollection<AppointmentVoucherViewModel> _Vouchers = new ObservableCollection<AppointmentVoucherViewModel>();
        public ObservableCollection<AppointmentVoucherViewModel> Vouchers
        {
            get { return _Vouchers; }
            set
            {
                if (object.Equals(Vouchers, value))
                    return;

                _Vouchers = value;
                RaisePropertyChanged("Vouchers");
            }
        }
        #endregion
        public SelectProductVoucherPageModel(ICompanyService companyService)
            : base()
        {
            this._companyService = companyService;
            // The async lambda is not awaited by Command, so SelectVoucherAsync runs without the
            // caller waiting for it.
            SelectVoucherCommand = new Command(async () =>
            {
                await SelectVoucherAsync();
            });
        }

        /// <summary>
        /// This runs on every appearance, so returning to the page reloads the list from the
        /// service.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GetVoucher();
        }
        async Task GetVoucher()
        {
            // Loading returns a disposable, so leaving the using block hides the dialog even if
            // the service call throws.
            using (UserDialogs.Instance.Loading(AppResources.Loading, null, null, true))
            {


                List<CheckVoucherDTO> result = await _companyService.GetUserAppointmentVoucher();

                List<AppointmentVoucherViewModel> temp = new List<AppointmentVoucherViewModel>();


                foreach (CheckVoucherDTO s in result)
                {
                    // G29 drops trailing zeros: a percentage value of 10.50 gives "10.5%
                    // Discount", and a fixed value of 5.00 gives the currency code plus "5 OFF". A
                    // minimum spend of zero or less leaves MinSpendText null.
                    AppointmentVoucherViewModel vc = new AppointmentVoucherViewModel()
                    {

                        Title = s.IsPencentage ? s.DiscountValue.ToString("G29") + "% Discount" : $"{Utils.GetCurrencyCode()}" + s.DiscountValue.ToString("G29") + " OFF",
                        Code = s.Code,
                        MinSpendText = s.MinSpendValue > decimal.Zero ? "(Min.Spend " + $"{Utils.GetCurrencyCode()}" + s.MinSpendValue.ToString("G29") + ")" : null,
                        CompanyBranchName = s.CompanyBranchName,
                    };

                    // A null ExpiredAt means the voucher has no expiry. It gets the NoExpired text
                    // and is never filtered out below.
                    if (s.ExpiredAt != null)
                    {
                        vc.ExpiredAtDateTime = s.ExpiredAt.Value;
                        vc.ExpiredAtDisplay = AppResources.ValidTill + ": " + s.ExpiredAt.Value.ToString("dd-MMM-yyyy");
                    }
                    else
                    {
                        vc.ExpiredAtDateTime = null;
                        vc.ExpiredAtDisplay = AppResources.NoExpired;
                    }
                    
                    // Filter out expired vouchers
                    var currentDate = DateTime.Now;
                    {
                        if (s.ExpiredAt != null)
                        {
                            // A voucher whose expiry is earlier than the local current time is
                            // skipped, so its already built view model never reaches temp.
                            if (currentDate > s.ExpiredAt.Value) { continue; }
                        }
                    }

                    temp.Add(vc);



                }

                // A new collection instance replaces the old one, so the setter's equality check
                // passes and one PropertyChanged is raised for the whole list.
                Vouchers = new ObservableCollection<AppointmentVoucherViewModel>(temp);

                UserDialogs.Instance.HideLoading();
            }

        }

        async Task SelectVoucherAsync()
        {
            if (SelectedVoucher == null) return;

            AppointmentVoucherViewModel vc = SelectedVoucher;
            // Resetting the selection means a later pick of the same voucher changes the value
            // again, so the setter raises PropertyChanged.
            SelectedVoucher = null;
            // Pops this page and hands the chosen voucher back to the previous page model as
            // returned data.
            await CoreMethods.PopPageModel(vc);
        }
    }
}
