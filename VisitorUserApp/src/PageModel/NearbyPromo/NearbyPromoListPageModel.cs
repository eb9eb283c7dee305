/*
 * Loads promotion notices near the device and lists them. On first appearance with an empty list,
 * or when GetNoticeCommand runs, it checks location permission and resolves a position, falling
 * back to the last known one. It then shows that position's address and asks the notice service
 * for notices there. The resolved location and the loaded collection are handed to the map page.
 * The selected notice goes to the detail page. A cancellation source is cancelled when the view
 * disappears and replaced before the next location request.
 */
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using VisitorUserApp.ViewModel.Notice;
using VisitorUserApp.ViewModel.Promotion;
using VisitorUserApp.Resources.Language;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Threading;
using Xamarin.Forms.Maps;
using VisitorUserApp.Abstractions;
using VisitorUserApp.CustomControl;
using System;

namespace VisitorUserApp.PageModel.NearbyPromo
{
    public class NearbyPromoListPageModel : BasePageModel
    {
        INoticeService _noticeService;
        /// <summary>
        /// Only replaced once a location is found; if none is resolved, the label keeps this
        /// initial text.
        /// </summary>
        private string currentArea = AppResources.GettingLocation;
        public string CurrentArea
        {
            get { return currentArea; }
            set
            {
                // Ordinal comparison skips the change notification when the label text is
                // unchanged.
                if (string.Equals(currentArea, value, StringComparison.Ordinal))
                    return;
                currentArea = value;
                RaisePropertyChanged(nameof(CurrentArea));
            }
        }

        /// <summary>
        /// Cancelled when the view disappears and replaced before the next location request, so a
        /// later request gets a live token.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        private ObservableCollection<NoticeViewModel> notices = new ObservableCollection<NoticeViewModel>();
        public ObservableCollection<NoticeViewModel> Notices
        {
            get
            {
                return notices;
            }
            set
            {
                // Each load assigns a newly built collection, so this reference comparison lets it
                // through and the bound list is notified.
                if (Equals(Notices, value))
                    return;
                notices = value;
                RaisePropertyChanged(nameof(Notices));
            }
        }


        /// <summary>
        /// Reset to false at the end of every InitLocationAndGetNotice call.
        /// </summary>
        private bool noticeisrefreshing;
        public bool IsNoticeRefreshing
        {
            get
            {
                return noticeisrefreshing;
            }
            set
            {
                if (noticeisrefreshing == value)
                    return;
                noticeisrefreshing = value;
                RaisePropertyChanged(nameof(IsNoticeRefreshing));
            }
        }

        ICommand _getNoticeCommand;
        public ICommand GetNoticeCommand
        {
            get
            {
                return _getNoticeCommand;
            }
            set
            {
                if (Equals(_getNoticeCommand, value))
                    return;
                _getNoticeCommand = value;
                RaisePropertyChanged(nameof(GetNoticeCommand));
            }
        }

        ICommand _goNoticeDetailsPageCommand;
        public ICommand GoNoticeDetailsPageCommand
        {
            get
            {
                return _goNoticeDetailsPageCommand;
            }
            set
            {
                if (Equals(_goNoticeDetailsPageCommand, value))
                    return;
                _goNoticeDetailsPageCommand = value;
                RaisePropertyChanged(nameof(GoNoticeDetailsPageCommand));
            }
        }

        ICommand _goMapviewCommand;
        public ICommand GoMapviewCommand
        {
            get
            {
                return _goMapviewCommand;
            }
            set
            {
                if (Equals(_goMapviewCommand, value))
                    return;
                _goMapviewCommand = value;
                RaisePropertyChanged(nameof(GoMapviewCommand));
            }
        }
        
        NoticeViewModel selectedNotice;
        public NoticeViewModel SelectedNotice
        {
            get { return selectedNotice; }
            set
            {
                if (Equals(selectedNotice, value))
                    return;
                selectedNotice = value;
                RaisePropertyChanged(nameof(SelectedNotice));
            }
        }

        /// <summary>
        /// Set while a detail page push is awaited, so a second tap cannot push another page.
        /// </summary>
        bool isPressed;
        public bool IsPressed
        {
            get
            {
                return isPressed;
            }
            set
            {
                if (isPressed == value)
                    return;
                isPressed = value;
                RaisePropertyChanged(nameof(IsPressed));
            }
        }

        /// <summary>
        /// Last resolved position, or null when neither the current nor the last known lookup gave
        /// one; it is handed to the map page as is.
        /// </summary>
        Location _currentLocation;
        public NearbyPromoListPageModel(INoticeService noticeService)
        {
            _noticeService = noticeService;
            GetNoticeCommand = new Command(async () =>
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    await InitLocationAndGetNotice();
                    UserDialogs.Instance.HideLoading();
                }
            });

            GoNoticeDetailsPageCommand = new Command(async () =>
            {
                await GoNoticeDetailsPageAsync();
            });

            GoMapviewCommand = new Command(async () =>
            {
                await GoMapviewAsync();
            });

        }

        private async Task GoMapviewAsync()
        {
            // The map page receives this page's own Notices instance and a location that may be
            // null, in which case it shows no pins.
            var vm = new PromotionMapViewModel();
            vm.CurrentLocation = _currentLocation;
            vm.Notices = Notices;
            await CoreMethods.PushPageModel<NearbyPromoMapviewPageModel>(vm);
        }

        private async Task GoNoticeDetailsPageAsync()
        {
            // Permission is rechecked before opening details; if it is denied, the method returns
            // quietly and the selection stays set.
            if (SelectedNotice == null) return;

            bool check = await Utils.IsLocationWhenInUsePermissionGranted();

            if (!check)
            {
                return;
            }


            // IsPressed is set before the awaited push, so a repeated selection during navigation
            // returns here.
            if (IsPressed) return;
            IsPressed = true;

            //store selected Notice and push
            await CoreMethods.PushPageModel<NearbyPromoDetailPageModel>(SelectedNotice);


            //clear selected notice
            SelectedNotice = null;

            // The selection was cleared so the same notice can be chosen again, and clearing
            // IsPressed re-enables navigation.
            IsPressed = false;
        }


        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Loads only when the list is empty, so coming back from a detail or map page keeps
            // the existing notices.
            if (Notices.Count == 0)
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    await InitLocationAndGetNotice();
                    UserDialogs.Instance.HideLoading();
                }
            }

        }

        private async Task InitLocationAndGetNotice()
        {
            // Without permission the user is alerted and this page is popped, and nothing is
            // loaded.
            if (!await Utils.IsLocationWhenInUsePermissionGranted())
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, AppResources.AllowLocation, AppResources.OK);
                await CoreMethods.PopPageModel(false, true);
                return;
            }
            // A source cancelled by ViewIsDisappearing would end the new request at once, so a
            // fresh one is made.
            if (_cancellationTokenSource == null || _cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }
            _currentLocation = await Utils.GetCurrentLocation(_cancellationTokenSource);
            // A null result from the live lookup falls back to the last known position.
            if (_currentLocation == null)
            {
                _currentLocation = await Utils.GetLastKnownLocation();
            }
            if (_currentLocation != null)
            {
                // The resolved address gets a "..." suffix before it becomes the area label.
                CurrentArea = await Utils.GetCurrentAddressByPositon(new Position(_currentLocation.Latitude, _currentLocation.Longitude)) + "...";
                var notices = await _noticeService.GetNearbyPromotionNotice(_currentLocation.Latitude, _currentLocation.Longitude);
                Notices = new ObservableCollection<NoticeViewModel>(notices);
            }

            else
            {
                // With no position at all, notices are still requested using 0, 0 as the
                // coordinates.
                var notices = await _noticeService.GetNearbyPromotionNotice(0, 0);
                Notices = new ObservableCollection<NoticeViewModel>(notices);
            }

            IsNoticeRefreshing = false;
        }



        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Leaving the page cancels a location lookup that is still pending.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
        }

    }
}
