/*
 * Runs the lucky-draw wheel screen: it loads the event prizes as equal wheel sectors, loads the
 * user's spin count, and on each spin rotates the wheel image to the angle the service returns.
 * The service angle is reduced to 0 to 360 and mapped to a sector by its index, so SECTOR_DEGREE
 * must be set by GetDegreePrize before GetSectorPrize is used. The spin count label is written
 * straight onto the LuckyDrawMainPage controls. A result popup can send "OpenVoucherPage", which
 * opens the wallet through the same command as a tap.
 */
using Acr.UserDialogs;
using Akavache;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.LuckyDraw;
using VisitorUserApp.DTO.Loyalty;
using VisitorUserApp.Page.LuckyDraw;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.Resources.Language;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.LuckyDraw
{
    public class LuckyDrawMainPageModel : BasePageModel
    {
        private readonly ILuckyDrawService _luckyDrawService;
        private ICommand _goWalletCommand;
        public ICommand GoWalletCommand
        {
            get { return _goWalletCommand; }
            set
            {
                if (object.Equals(_goWalletCommand, value))
                    return;

                _goWalletCommand = value;
                RaisePropertyChanged("GoWalletCommand");
            }
        }

        private ICommand _spinCommand;
        public ICommand SpinCommand
        {
            get { return _spinCommand; }
            set
            {
                if (object.Equals(_spinCommand, value))
                    return;

                _spinCommand = value;
                RaisePropertyChanged("SpinCommand");
            }
        }
        private ICommand _goInfoCommand;
        public ICommand GoInfoCommand
        {
            get { return _goInfoCommand; }
            set
            {
                if (object.Equals(_goInfoCommand, value))
                    return;

                _goInfoCommand = value;
                RaisePropertyChanged("GoInfoCommand");
            }
        }

        private bool _walletUpdate;
        public bool WalletUpdate
        {
            get { return _walletUpdate; }
            set
            {
                if (_walletUpdate == value)
                    return;

                _walletUpdate = value;
                RaisePropertyChanged("WalletUpdate");
            }
        }

        private int _numberOfSpin = 0;
        public int NumberOfSpin
        {
            get { return _numberOfSpin; }
            set
            {
                if (_numberOfSpin == value)
                    return;

                _numberOfSpin = value;
                RaisePropertyChanged("NumberOfSpin");
            }
        }

        private string _numberOfSpinDisplay;
        public string NumberOfSpinDisplay
        {
            get { return _numberOfSpinDisplay; }
            set
            {
                if (string.Equals(_numberOfSpinDisplay, value, StringComparison.Ordinal))
                    return;

                _numberOfSpinDisplay = value;
                RaisePropertyChanged("NumberOfSpinDisplay");
            }
        }

        private List<LuckyDrawProductDTO> _wheelSectors = new List<LuckyDrawProductDTO>();
        public List<LuckyDrawProductDTO> WheelSectors
        {
            get { return _wheelSectors; }
            set
            {
                if (object.Equals(WheelSectors, value))
                    return;

                _wheelSectors = value;
                RaisePropertyChanged("WheelSectors");
            }
        }

        /// <summary>
        /// The angle that each sector covers. It is set only by GetSectorDegree and read by
        /// GetSectorPrize.
        /// </summary>
        private float SECTOR_DEGREE;

        public LuckyDrawMainPageModel(ILuckyDrawService luckyDrawService)
        {
            _luckyDrawService = luckyDrawService;
            GoWalletCommand = new Command(async () => await GoWalletAsync());
            SpinCommand = new Command(async () => await SpinAsync());
            GoInfoCommand = new Command(async () => await GoInfoAsync());

            // The result popup can send this message to open the wallet. Running the command keeps
            // the PressEnabled guard in force.
            MessagingCenter.Subscribe<LuckyDrawResultPopupPage>(this, "OpenVoucherPage", (s) =>
            {
                GoWalletCommand.Execute(null);
            });
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // Prizes load before the spin count, and both finish before the loading dialog
                // closes.
                await GetDegreePrize();
                await GetSpinCountAsync();
                UserDialogs.Instance.HideLoading();
            }
        }
        private async Task GetDegreePrize()
        {
            var res = await _luckyDrawService.GetLuckyDrawEventPrizes();
            // The sector size comes from the prize count before the empty check. With zero prizes
            // the float division yields infinity and WheelSectors keeps its earlier contents.
            GetSectorDegree(res.Count());
            if (res.Count > 0)
            {
                WheelSectors.Clear();
                // Sorting by StartAngle makes list index i match the slice from SECTOR_DEGREE * i,
                // which is all GetSectorPrize uses. The StartAngle values themselves are not used
                // in that calculation.
                WheelSectors = res.OrderBy(x => x.StartAngle).ToList();
            }
        }
        private void GetSectorDegree(int numberOfPrize)
        {
            SECTOR_DEGREE = 360f / numberOfPrize;
        }

        private async Task GoInfoAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            await CoreMethods.PushPageModel<LuckyDrawInfoPageModel>();
            PressEnabled = true;
        }

        private async Task SpinAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            // With no spins left, the command returns before any service call or animation.
            if (NumberOfSpin <= 0)
            {
                return;
            }

            PressEnabled = false;
            var page = CurrentPage as LuckyDrawMainPage;

            // The service result is used as a rotation angle in degrees. A result of zero or less
            // skips the animation and leaves the spin count unchanged.
            var spin_result = await _luckyDrawService.GetWheelSpinResult();
            var degree = spin_result;

            if (degree > 0)
            {
                // Resets the wheel instantly to 0 so each spin turns by the full returned angle,
                // not from where the last spin stopped.
                await page._imgWheel.RotateTo(0, 0);
                // The negative angle turns the wheel counterclockwise, and the 3000 ms CubicOut
                // easing slows it down toward the end.
                await page._imgWheel.RotateTo(-degree, 3000, Easing.CubicOut);

                // Drops whole turns. For example, with 8 prizes (45 degrees each), 770 becomes 50,
                // which falls in sector index 1 (45 to 90).
                var tempDegree = degree % 360;

                var sectorPrize = GetSectorPrize(tempDegree);
                // The count is lowered only on this page. The server value is read again on the
                // next appearance.
                NumberOfSpin--;
                UpdateSpinLeftDisplay();
                await PopupNavigation.Instance.PushAsync(new LuckyDrawResultPopupPage(sectorPrize));
            }

            PressEnabled = true;
        }

        private async Task GetSpinCountAsync()
        {
            NumberOfSpin = await _luckyDrawService.GetLuckyDrawEntryCount();
            UpdateSpinLeftDisplay();
        }
        private void UpdateSpinLeftDisplay()
        {
            var page = CurrentPage as LuckyDrawMainPage;
            // Writes the label text directly on the page rather than through a binding, joining
            // the localized prefix, the count and the suffix.
            page._lblSpinLeft.Text = AppResources.YouHave + NumberOfSpin.ToString() + AppResources.spin;
        }

        private async Task GoWalletAsync()
        {
            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            WalletUpdate = false;
            await CoreMethods.PushPageModel<LuckyDrawWalletPageModel>();
            PressEnabled = true;
        }

        /// <summary>
        /// Removes the message subscription when the instance is finalized.
        /// </summary>
        ~LuckyDrawMainPageModel()
        {
            MessagingCenter.Unsubscribe<LuckyDrawResultPopupPage>(this, "OpenVoucherPage");
        }


        /// <summary>
        /// Maps an angle in [0, 360) to a sector index. Each sector covers its full slice from its
        /// start angle, so with 45-degree sectors an angle of 45.5 matches the second sector.
        /// </summary>
        private LuckyDrawProductDTO GetSectorPrize(double degrees)
        {
            LuckyDrawProductDTO result = null;

            // Returns null if no sector matches, for example when WheelSectors is empty.
            for (int i = 0; i < WheelSectors.Count; i++)
            {
                var sectorStart = SECTOR_DEGREE * i;
                var sectorEnd = SECTOR_DEGREE * (i + 1);
                if (degrees >= sectorStart && degrees < sectorEnd)
                {
                    result = WheelSectors[i];
                    break;
                }

            }
            return result;
        }
    }
}
