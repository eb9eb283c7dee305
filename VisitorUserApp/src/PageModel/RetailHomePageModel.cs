/*
 * Runs the retail home screen. Each time the view appears it reads the user's subject id from the
 * token store, starts a one-off background log of the app-open location, and turns on the nearby
 * and loyalty modules named in the stored settings, loading the point balance when loyalty is on.
 * It then fetches notices, but only when the list is still empty. The navigation commands share
 * the PressEnabled flag, so a tap arriving while a page push is still pending is ignored. AppSub
 * is filled in ViewIsAppearing and read by later commands, and a null or empty value marks the
 * user as a guest.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AppCenter.Analytics;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.LuckyDraw;
using VisitorUserApp.Page;
using VisitorUserApp.ViewModel.Notice;
using VisitorUserApp.PageModel.LuckyDraw;
using VisitorUserApp.PageModel.NearbyPromo;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;
using Application = Xamarin.Forms.Application;
using VisitorUserApp.PageModel.Loyalty;
using VisitorUserApp.DTO.Loyalty;
using VisitorUserApp.PageModel.Notice;

namespace VisitorUserApp.PageModel
{
    public class RetailHomePageModel : BasePageModel
    {
        private readonly INoticeService _noticeService;
        private readonly ILoyaltyService _loyaltyService;
        private readonly IAnalyticService _analyticService;
        private readonly IApplicationDataStore _applicationDataStore;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        /// <summary>
        /// Starts as an empty collection so the Count check in ViewIsAppearing works on first
        /// appearance. GetNoticeAsync replaces the whole instance rather than adding items to it.
        /// </summary>
        private ObservableCollection<NoticeViewModel> notices = new ObservableCollection<NoticeViewModel>();

        public ObservableCollection<NoticeViewModel> Notices
        {
            get { return notices; }
            set
            {
                // Compares by reference, so assigning the same collection instance raises no
                // change notice, while any new instance does.
                if (Equals(Notices, value)) return;
                notices = value;
                RaisePropertyChanged(nameof(Notices));
            }
        }

        private ICommand getNoticeCommand;

        public ICommand GetNoticeCommand
        {
            get { return getNoticeCommand; }
            set
            {
                if (Equals(getNoticeCommand, value)) return;
                getNoticeCommand = value;
                RaisePropertyChanged(nameof(GetNoticeCommand));
            }
        }

        private ICommand goLoyaltyCommand;
        public ICommand GoLoyaltyCommand
        {
            get { return goLoyaltyCommand; }
            set
            {
                if (Equals(goLoyaltyCommand, value)) return;
                goLoyaltyCommand = value;
                RaisePropertyChanged(nameof(GoLoyaltyCommand));
            }
        }

        private ICommand goNoticeDetailsPageCommand;

        public ICommand GoNoticeDetailsPageCommand
        {
            get { return goNoticeDetailsPageCommand; }
            set
            {
                if (Equals(goNoticeDetailsPageCommand, value)) return;
                goNoticeDetailsPageCommand = value;
                RaisePropertyChanged(nameof(GoNoticeDetailsPageCommand));
            }
        }

        private ICommand goLuckyDrawCommand;

        public ICommand GoLuckyDrawCommand
        {
            get { return goLuckyDrawCommand; }
            set
            {
                if (Equals(goLuckyDrawCommand, value)) return;
                goLuckyDrawCommand = value;
                RaisePropertyChanged(nameof(GoLuckyDrawCommand));
            }
        }

        private ICommand goWalletCommand;

        public ICommand GoWalletCommand
        {
            get { return goWalletCommand; }
            set
            {
                if (Equals(goWalletCommand, value)) return;
                goWalletCommand = value;
                RaisePropertyChanged(nameof(GoWalletCommand));
            }
        }

        /// <summary>
        /// Set to true at the start of GetNoticeAsync and back to false after the new collection is
        /// assigned.
        /// </summary>
        private bool isNoticeRefreshing;

        public bool IsNoticeRefreshing
        {
            get { return isNoticeRefreshing; }
            set
            {
                if (isNoticeRefreshing == value) return;
                isNoticeRefreshing = value;
                RaisePropertyChanged(nameof(IsNoticeRefreshing));
            }
        }

        private ICommand searchNearbyCommand;

        public ICommand SearchNearbyCommand
        {
            get { return searchNearbyCommand; }
            set
            {
                if (Equals(searchNearbyCommand, value)) return;
                searchNearbyCommand = value;
                RaisePropertyChanged(nameof(SearchNearbyCommand));
            }
        }

        private bool nearbyVisibility;
        private bool loyaltyVisibility;
        private bool luckyDrawVisibility;
        /// <summary>
        /// Whole-number loyalty balance produced by LoadLoyaltyInfo. It stays 0 until an account is
        /// loaded.
        /// </summary>
        private int _point;

        /// <summary>
        /// Shared by the background location lookup and ViewIsDisappearing, which cancels it when
        /// the page leaves view.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// User subject read on every appearance. LoadLoyaltyInfo and the login-gated commands
        /// treat null or empty as a guest.
        /// </summary>
        private string AppSub;

        public bool NearbyVisibility
        {
            get { return nearbyVisibility; }
            set
            {
                if (nearbyVisibility == value) return;
                nearbyVisibility = value;
                RaisePropertyChanged(nameof(NearbyVisibility));
            }
        }

        public bool LoyaltyVisibility
        {
            get { return loyaltyVisibility; }
            set
            {
                if (loyaltyVisibility == value) return;
                loyaltyVisibility = value;
                RaisePropertyChanged(nameof(LoyaltyVisibility));
            }
        }

        public bool LuckyDrawVisibility
        {
            get { return luckyDrawVisibility; }
            set
            {
                if (luckyDrawVisibility == value) return;
                luckyDrawVisibility = value;
                RaisePropertyChanged(nameof(LuckyDrawVisibility));
            }
        }

        public int Point
        {
            get { return _point; }
            set
            {
                if (_point == value) return;
                _point = value;
                RaisePropertyChanged(nameof(Point));
            }
        }

        /// <summary>
        /// Stores the injected services and binds each command to its async handler. No other code
        /// in this class replaces these commands.
        /// </summary>
        public RetailHomePageModel(INoticeService noticeService, IApplicationDataStore applicationDataStore,
                                   ISecurityTokenDataStore securityTokenDataStore, ILoyaltyService loyaltyService,
                                   IAnalyticService analyticService)
        {
            _applicationDataStore = applicationDataStore;
            _noticeService = noticeService;
            _loyaltyService = loyaltyService;
            _analyticService = analyticService;
            _securityTokenDataStore = securityTokenDataStore;

            GetNoticeCommand = new Command(async () => await GetNoticeAsync());
            GoNoticeDetailsPageCommand = new Command(async () => await GoNoticeDetailsPageAsync());
            SearchNearbyCommand = new Command(async () => await SearchNearbyAsync());
            GoLoyaltyCommand = new Command(async () => await GoLoyaltyAsync());
            GoLuckyDrawCommand = new Command(async () => await GoLuckyDrawAsync());
            GoWalletCommand = new Command(async () => await GoWalletAsync());
        }

        /// <summary>
        /// Order matters here. AppSub must be read before ControlModule, because LoadLoyaltyInfo
        /// returns early without it. Notices are fetched only when the list is empty, so returning
        /// to the page keeps the loaded list, and GetNoticeCommand reloads it on demand.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            AppSub = await _securityTokenDataStore.GetUserSubAsync();
            LogOpenAppLocation();
            await ControlModule();

            if (Notices.Count <= 0) await GetNoticeAsync();
        }

        /// <summary>
        /// Visibility flags are only ever set to true here and never reset. Once a module has been
        /// shown, it stays shown for the life of this page model.
        /// </summary>
        private async Task ControlModule()
        {
            var settings = await _applicationDataStore.GetSettings();

            if (settings.Contains("ADS")) NearbyVisibility = true;

            if (settings.Contains("LOYALTY"))
            {
                LoyaltyVisibility = true;
                await LoadLoyaltyInfo();
            }
        }

        private async Task LoadLoyaltyInfo()
        {
            // Guests have no loyalty account, so the lookup is skipped and Point keeps its
            // previous value.
            if (string.IsNullOrEmpty(AppSub)) return;

            LoyaltyAppAccDTO loyaltyAccountInfo = await _loyaltyService.GetLoyaltyAccountInfo();

            if (loyaltyAccountInfo != null)
            { 
                // Rounds half to even and then parses the printed whole number. For example, 12.5
                // becomes 12, 13.5 becomes 14 and 12.6 becomes 13. A balance outside the int range
                // makes int.Parse throw.
                Point = int.Parse(Math.Round(loyaltyAccountInfo.AvailablePoint, MidpointRounding.ToEven).ToString());
            }
        }

        /// <summary>
        /// The guest check runs before the PressEnabled guard, so the login prompt leaves the flag
        /// untouched. Choosing OK hands over to Utils.GoLoginFromGuest, and the handler returns
        /// whichever button was chosen.
        /// </summary>
        private async Task GoLuckyDrawAsync()
        {
            if (string.IsNullOrEmpty(AppSub))
            {
                bool answer = await Xamarin.Forms.Application.Current.MainPage
                                           .DisplayAlert("Login Required", "Please login to continue",
                                                         Resources.Language.AppResources.OK,
                                                         Resources.Language.AppResources.NotNow);
                if (answer) Utils.GoLoginFromGuest();
                return;
            }
            if (!PressEnabled) return;
            PressEnabled = false;

            // The flag is restored only after the push has completed, so repeated taps during the
            // transition do nothing.
            await CoreMethods.PushPageModelWithNewNavigation<LuckyDrawMainPageModel>(null, true);

            PressEnabled = true;
        }

        /// <summary>
        /// Same guest prompt and PressEnabled guard as the lucky draw handler, with localized alert
        /// text. The target is the loyalty main page.
        /// </summary>
        private async Task GoLoyaltyAsync()
        {
            if (string.IsNullOrEmpty(AppSub))
            {
                bool answer = await Xamarin.Forms.Application.Current.MainPage
                                           .DisplayAlert(Resources.Language.AppResources.LoginRequired,
                                                         Resources.Language.AppResources.LoginToCont,
                                                         Resources.Language.AppResources.OK,
                                                         Resources.Language.AppResources.NotNow);
                if (answer) Utils.GoLoginFromGuest();
                return;
            }
            if (!PressEnabled) return;
            PressEnabled = false;

            await CoreMethods.PushPageModelWithNewNavigation<LoyaltyMainPageModel>(null, true);

            PressEnabled = true;
        }

        /// <summary>
        /// Same guest gate and tap guard, leading to the nearby promotion list.
        /// </summary>
        private async Task SearchNearbyAsync()
        {
            if (string.IsNullOrEmpty(AppSub))
            {
                bool answer = await Xamarin.Forms.Application.Current.MainPage
                                           .DisplayAlert(Resources.Language.AppResources.LoginRequired,
                                                         Resources.Language.AppResources.LoginToCont,
                                                         Resources.Language.AppResources.OK,
                                                         Resources.Language.AppResources.NotNow);
                if (answer) Utils.GoLoginFromGuest();
                return;
            }
            if (!PressEnabled) return;
            PressEnabled = false;

            await CoreMethods.PushPageModelWithNewNavigation<NearbyPromoListPageModel>(null, true);
            
            PressEnabled = true;
        }

        /// <summary>
        /// Reads the selection straight from the view's _noticeCollection. Every early return puts
        /// PressEnabled back so that later taps still work.
        /// </summary>
        private async Task GoNoticeDetailsPageAsync()
        {
            if (!PressEnabled) return;
            PressEnabled = false;

            // The page model can only find the selected notice through a RetailHomePage. Any other
            // page type ends the handler.
            if (!(CurrentPage is RetailHomePage page))
            {
                PressEnabled = true;
                return;
            }

            if (page._noticeCollection.SelectedItem == null)
            {
                PressEnabled = true;
                return;
            }

            // The selected item itself is handed to the details page model as its initial data.
            await CoreMethods.PushPageModelWithNewNavigation<RetailNoticeDetailsPageModel>
                (page._noticeCollection.SelectedItem);

            // Clearing the selection afterwards lets the same notice be tapped again.
            page._noticeCollection.SelectedItem = null;
            PressEnabled = true;
        }

        /// <summary>
        /// Clears the visible list first so the view empties while loading. It then builds the view
        /// models in a separate list and assigns them as one new collection, which raises a single
        /// Notices change instead of one per item.
        /// </summary>
        private async Task GetNoticeAsync()
        {
            IsNoticeRefreshing = true;
            Notices.Clear();
            var temp = new List<NoticeViewModel>();
            var noticeList = await _noticeService.GetNoticeByCompanyId();
            foreach (var NC in noticeList)
            {
                NoticeViewModel NVM = new NoticeViewModel();
                NVM.NoticeId = NC.NoticeId;
                NVM.ImageMedia = NC.ImageMedia;
                if (NVM.ImageMedia != null)
                {
                    foreach (Media m in NVM.ImageMedia)
                    {
                        // Setting a member on the foreach variable requires Media to be a
                        // reference type, so this prefix changes the same Media objects that
                        // NC.ImageMedia holds. For example, a Url of "a.jpg" becomes the photo
                        // domain followed by "a.jpg".
                        m.Url = Utils.GetPhotoDomain() + m?.Url;
                    }
                }

                NVM.Contacts = NC.Contacts;
                Utils.GetLocalizeDateFormat();
                NVM.DateMessage = NC.CreatedTime.ToString(Utils.GetLocalizeDateFormat()) ?? "";
                // Read after the loop, so it picks up the first media item's already-prefixed URL,
                // or null when there is no media.
                NVM.ImageUrl = NC.ImageMedia?.FirstOrDefault()?.Url;

                NVM.FullMessage = NC.FullMessage;
                // On Android, an empty non-breaking-space paragraph is added after every closing
                // paragraph tag. For example, "<p>a</p><p>b</p>" becomes
                // "<p>a</p><p>&nbsp;</p><p>b</p><p>&nbsp;</p>".
                if (Device.RuntimePlatform == "Android") NVM.FullMessage = NVM.FullMessage?.Replace("</p>", "</p><p>&nbsp;</p>");

                NVM.PreviewMessage = NC.PreviewMessage;
                NVM.Title = NC.Title;
                NVM.Type = NC.Type;
                NVM.CreatedTime = NC.CreatedTime;
                NVM.StartDateTime = NC.StartDateTime;
                NVM.EndDateTime = NC.EndDateTime;
                NVM.Product = NC.Product;
                NVM.IsLinkedMembership = NC.IsLinkedMembership;

                temp.Add(NVM);
                
            }

            // Replacing the collection goes through the Notices setter, which raises the change
            // the view binds to.
            Notices = new ObservableCollection<NoticeViewModel>(temp);
            IsNoticeRefreshing = false;
        }
        
        /// <summary>
        /// Has no guest check. It pushes onto the current navigation instead of starting a new
        /// navigation stack.
        /// </summary>
        private async Task GoWalletAsync()
        {
            if (!PressEnabled) return;
            PressEnabled = false;

            await CoreMethods.PushPageModel<LoyaltyVoucherWalletPageModel>(true);

            PressEnabled = true;
        }

        /// <summary>
        /// Does nothing unless App.AppFirstLoad is set. The work runs on an unawaited background
        /// task, so ViewIsAppearing carries on at once.
        /// </summary>
        private void LogOpenAppLocation()
        {
            if (!App.AppFirstLoad) return;

            Task.Run(async () =>
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                // Only checks the permission and never requests it, so the location is logged only
                // when it was granted earlier.
                if (status == PermissionStatus.Granted)
                {
                    Location location = await Utils.GetCurrentLocation(_cancellationTokenSource);

                    if (location != null)
                    {
                        await _analyticService.LogOpenAppLocation(location.Latitude, location.Longitude);
                        // The flag is cleared only after a location is logged. If permission is
                        // missing or no location comes back, another attempt is made on the next
                        // appearance.
                        App.AppFirstLoad = false;
                    }
                }
            });
        }

        /// <summary>
        /// Cancels the shared token source to stop a pending location lookup. The check skips a
        /// source that has already been cancelled.
        /// </summary>
        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested) _cancellationTokenSource.Cancel();
        }
    }
}
