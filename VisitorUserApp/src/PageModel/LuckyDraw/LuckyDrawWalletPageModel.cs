/*
 * Lists the user's lucky-draw vouchers and shows the QR code of a tapped voucher in a popup. The
 * list is rebuilt from the service every time the view appears. Each voucher becomes a view model
 * with a name, an image URL on the photo domain, its QR code and a localized Redeemed or Valid
 * label. Any popup still open is closed when the page disappears.
 */
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.LuckyDraw;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.LuckyDraw
{
    public class LuckyDrawWalletPageModel : BasePageModel
    {
        private readonly ILuckyDrawService _luckyDrawService;
        private ObservableCollection<LuckyDrawPrizeViewModel> _prizes = new ObservableCollection<LuckyDrawPrizeViewModel>();
        public ObservableCollection<LuckyDrawPrizeViewModel> Prizes
        {
            get { return _prizes; }
            set
            {
                if (object.Equals(Prizes, value))
                    return;

                _prizes = value;
                RaisePropertyChanged("Prizes");
            }
        }

        private ICommand _selectVoucherCommand;
        public ICommand SelectVoucherCommand
        {
            get { return _selectVoucherCommand; }
            set
            {
                if (object.Equals(_selectVoucherCommand, value))
                    return;

                _selectVoucherCommand = value;
                RaisePropertyChanged("SelectVoucherCommand");
            }
        }

        private LuckyDrawPrizeViewModel _selectedVoucher;
        public LuckyDrawPrizeViewModel SelectedVoucher
        {
            get { return _selectedVoucher; }
            set
            {
                if (object.Equals(_selectedVoucher, value))
                    return;

                _selectedVoucher = value;
                RaisePropertyChanged("SelectedVoucher");
            }
        }

        public LuckyDrawWalletPageModel(ILuckyDrawService luckyDrawService)
        {
            _luckyDrawService = luckyDrawService;
            SelectVoucherCommand = new Command(async () => await SelectVoucherAsync());
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Reloads on every appearance, so vouchers won on the wheel page show up when the user
            // returns here.
            await GetLuckyDrawPrizes();
        }
        protected override async void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Closes a voucher QR popup so it does not stay on screen after this page is hidden.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
        }
        private async Task SelectVoucherAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            // A null selection returns before PressEnabled is turned off.
            if (SelectedVoucher == null)
            {
                return;
            }

            PressEnabled = false;
            await PopupNavigation.Instance.PushAsync(new QrCodePopupPage(SelectedVoucher.QRCode));
            // Clearing the selection matters because the setter ignores equal values. Without
            // this, tapping the same voucher again would raise no change.
            SelectedVoucher = null;
            PressEnabled = true;
        }
        private async Task GetLuckyDrawPrizes()
        {
            // Empties the current list before the request, so old vouchers disappear while
            // loading.
            Prizes.Clear();
            var res = await _luckyDrawService.GetUserLuckyDrawVoucher();
            var list = new List<LuckyDrawPrizeViewModel>();
            foreach (var s in res)
            {
                var obj = new LuckyDrawPrizeViewModel();
                obj.Name = s.LuckyDrawProduct?.Name;
                // When LuckyDrawProduct is null, the name is null and the URL is just the photo
                // domain, because concatenating null adds nothing.
                obj.ImageUrl = Utils.GetPhotoDomain() + s.LuckyDrawProduct?.ImageUrl;
                obj.QRCode = s.QRCode;
                // The description shows the voucher's state, not the product's description.
                obj.Desc = s.IsRedeemed ? AppResources.Redeemed : AppResources.Valid;

                list.Add(obj);
            }
            // Replacing the whole collection raises one property change instead of one collection
            // change per voucher.
            Prizes = new ObservableCollection<LuckyDrawPrizeViewModel>(list);
        }
    }
}
