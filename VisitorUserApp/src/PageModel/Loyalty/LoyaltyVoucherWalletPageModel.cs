/*
 * Shows the vouchers in the loyalty wallet and navigates either to a voucher's detail page or to
 * the point history page. Each time the view appears, GetVouchersAsync fetches vouchers from
 * ILoyaltyService again, copies each voucher and its product into a LoyaltyVoucherViewModel and
 * swaps in a new Vouchers collection. The selection and history commands share the PressEnabled
 * guard, so a second tap during navigation is ignored.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Loyalty;
using VisitorUserApp.Page.Loyalty;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Loyalty
{
    public class LoyaltyVoucherWalletPageModel : BasePageModel
    {
        private ICommand _selectVoucherCommand;
        public ICommand SelectVoucherCommand
        {
            get => _selectVoucherCommand;
            set
            {
                if (object.Equals(_selectVoucherCommand, value))
                    return;
                _selectVoucherCommand = value;
                RaisePropertyChanged(nameof(SelectVoucherCommand));
            }
        }

        private ObservableCollection<LoyaltyVoucherViewModel> _vouchers = new ObservableCollection<LoyaltyVoucherViewModel>();
        public ObservableCollection<LoyaltyVoucherViewModel> Vouchers
        {
            get => _vouchers;
            set
            {
                // Collections compare by reference here, so the new collection built after each
                // fetch always notifies the view.
                if (object.Equals(Vouchers, value))
                    return;
                _vouchers = value;
                RaisePropertyChanged(nameof(Vouchers));
            }
        }

        private LoyaltyVoucherViewModel _selectedVoucher;
        public LoyaltyVoucherViewModel SelectedVoucher
        {
            get => _selectedVoucher;
            set
            {
                if (object.Equals(_selectedVoucher, value))
                    return;
                _selectedVoucher = value;
                RaisePropertyChanged(nameof(SelectedVoucher));
            }
        }

        private readonly ILoyaltyService _loyaltyService;
        private ICommand _goHistoryCommand;
        public ICommand GoHistoryCommand
        {
            get => _goHistoryCommand;
            set
            {
                if (object.Equals(_goHistoryCommand, value))
                    return;
                _goHistoryCommand = value;
                RaisePropertyChanged(nameof(GoHistoryCommand));
            }
        }

        public LoyaltyVoucherWalletPageModel(ILoyaltyService loyaltyService)
        {
            _loyaltyService = loyaltyService;
            GoHistoryCommand = new Command(async () => await GoHistoryAsync());
            SelectVoucherCommand = new Command(async () => await SelectVoucherAsync());
        }

        private async Task SelectVoucherAsync()
        {
            if (!PressEnabled)
                return;

            if (SelectedVoucher == null)
                return;

            PressEnabled = false;

            // The selected voucher becomes the init data that LoyaltyVoucherDetailPageModel.Init
            // stores and uses to build its location list.
            await CoreMethods.PushPageModel<LoyaltyVoucherDetailPageModel>(SelectedVoucher, false, true);

            // Resetting to null lets the same voucher be selected again, because the setter
            // ignores an unchanged value.
            SelectedVoucher = null;

            PressEnabled = true;
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Reloads on every appearance, including on return from the detail or history page.
            await GetVouchersAsync();
        }

        private async Task GetVouchersAsync()
        {
            // Empties the bound list at once, and the fresh results arrive later as a whole new
            // collection.
            Vouchers.Clear();
            var vouchers = await _loyaltyService.GetWalletVoucher();
            var voucherViewModels = new List<LoyaltyVoucherViewModel>();

            foreach (var voucher in vouchers)
            {
                var viewModel = new LoyaltyVoucherViewModel();
                viewModel.Desc = voucher.Product.Desc;
                viewModel.Name = voucher.Product.Name;
                viewModel.TNC = voucher.Product.TNC;
                viewModel.ExpiryAt = voucher.ExpiryDate;
                foreach (var photoUrl in voucher.Product.PhotoUrls)
                {
                    // Each path gets the photo domain prefix. The cover is then the first prefixed
                    // URL, or null when the product has no photos.
                    viewModel.PhotoUrls.Add(Utils.GetPhotoDomain() + photoUrl);
                }
                viewModel.CoverPhoto = viewModel.PhotoUrls.FirstOrDefault();
                viewModel.RedeemableLocation = voucher.Product.RedeemableLocation;
                viewModel.QRCode = voucher.QRCode;
                voucherViewModels.Add(viewModel);
            }

            // Building the full list first and assigning it once raises one change notification
            // instead of one per added item.
            Vouchers = new ObservableCollection<LoyaltyVoucherViewModel>(voucherViewModels);
        }

        private async Task GoHistoryAsync()
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;

            // The history page reloads its transactions itself when it appears.
            await CoreMethods.PushPageModel<LoyaltyPointHistoryPageModel>(true);

            PressEnabled = true;
        }
    }
}
