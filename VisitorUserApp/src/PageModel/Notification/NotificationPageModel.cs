/*
 * Loads the user's notifications whenever the view appears or a refresh runs. Each load keeps
 * their ids in _notificationIds and builds view models sorted by CreatedAt, newest first. It
 * counts the ids missing from the stored read list to fill the badge text. ClearUnreadNotification
 * merges the last loaded ids into that stored list and blanks the badge, so later loads count only
 * notifications that were not there before. It works on the ids from the most recent load, so it
 * needs GetNotificationsAsync to have run first to mark anything. Tapping an announcement fetches
 * its notice and opens it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.PageModel.Notice;
using VisitorUserApp.ViewModel.Notification;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Notification
{
    /// <summary>
    /// The visitor's notifications, newest first; the tab badge counts those not yet seen, and
    /// opening the tab marks them all seen.
    /// </summary>
    public class NotificationPageModel : BasePageModel
    {
        private readonly IUserService _userService;
        private readonly INoticeService _noticeService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        /// <summary>
        /// Ids from the last load. It starts empty, so clearing before any load saves the stored
        /// list unchanged.
        /// </summary>
        private List<string> _notificationIds = new List<string>();

        private ObservableCollection<NotificationViewModel> _notifications;
        public ObservableCollection<NotificationViewModel> Notifications
        {
            get => _notifications;
            set
            {
                if (Equals(_notifications, value)) return;
                _notifications = value;
                RaisePropertyChanged(nameof(Notifications));
            }
        }

        /// <summary>
        /// The unread count as text, or an empty string rather than "0" when nothing is unread.
        /// </summary>
        private string _newNotificationCount;
        public string NewNotificationCount
        {
            get => _newNotificationCount;
            set
            {
                if (string.Equals(_newNotificationCount, value, StringComparison.Ordinal)) return;
                _newNotificationCount = value;
                RaisePropertyChanged(nameof(NewNotificationCount));
            }
        }

        /// <summary>
        /// Set to false at the end of each load; nothing in this class sets it to true.
        /// </summary>
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value) return;
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        public ICommand RefreshCommand { get; }
        public ICommand SwitchToMainPageCommand { get; }
        public ICommand GoNotificationDetailsCommand { get; }

        public NotificationPageModel(IUserService userService, INoticeService noticeService, ISecurityTokenDataStore securityTokenDataStore)
        {
            _userService = userService;
            _noticeService = noticeService;
            _securityTokenDataStore = securityTokenDataStore;

            // Runs the same load as on appearance, and that load also ends the refreshing state.
            RefreshCommand = new Command(async () => await GetNotificationsAsync());
            // Selects the home tab in the tabbed container instead of pushing a page.
            SwitchToMainPageCommand = new Command(async () => await CoreMethods.SwitchSelectedTab<HomePageModel>());
            // The parameter is the tapped NotificationViewModel; the handler ignores null.
            GoNotificationDetailsCommand = new Command<NotificationViewModel>(async (item) => await GoNotificationDetailsAsync(item));
        }

        /// <summary>
        /// Reloads on every appearance, so the list and badge show notifications that arrived in
        /// the meantime.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GetNotificationsAsync();
        }

        private async Task GetNotificationsAsync()
        {
            var result = await _userService.GetNotifications();
            // Taken before sorting; the order does not matter, because the ids are used only for
            // membership tests and the union.
            _notificationIds = result.Select(x => x.Id).ToList();
            // Appointment notifications get the appointment icon; every other type gets the event
            // icon.
            Notifications = new ObservableCollection<NotificationViewModel>(result
                .OrderByDescending(x => x.CreatedAt)
                .Select(x => new NotificationViewModel
                {
                    Title = x.Title,
                    Description = x.Message,
                    NotificationDateTime = x.CreatedAt,
                    Type = x.Type,
                    EventId = x.EventId,
                    VisitId = x.VisitId,
                    AnnouncementId = x.AnnouncementId,
                    AppointmentId = x.AppointmentId,
                    ImageUrl = x.Type == NotificationType.Appointment ? "ic_appointment_not.png" : "ic_event_not.png",
                    Duration = Utils.SetNotificationDurationText(x.CreatedAt)
                }));

            // Read state comes from the data store, not from the fetched notifications.
            var readIds = await _securityTokenDataStore.GetReadNotificationIds();
            // For example, loaded ids [a, b, c] with stored read ids [b] give 2 unread, so the
            // badge reads "2".
            var unread = _notificationIds.Count(x => !readIds.Contains(x));
            NewNotificationCount = unread > 0 ? unread.ToString() : string.Empty;
            IsRefreshing = false;
        }

        /// <summary>
        /// Called by the app when this tab is selected.
        /// </summary>
        public async Task ClearUnreadNotification()
        {
            // The union keeps ids saved by earlier loads and adds the current ones without
            // duplicates: stored [a] plus current [a, b] saves [a, b].
            var readIds = await _securityTokenDataStore.GetReadNotificationIds();
            await _securityTokenDataStore.SaveReadNotificationIds(readIds.Union(_notificationIds).ToList());
            // Blanked directly instead of recounted, since every loaded id is now stored as read.
            NewNotificationCount = string.Empty;
        }

        // An announcement opens its notice; other types have no detail screen here.
        private async Task GoNotificationDetailsAsync(NotificationViewModel item)
        {
            // A null item makes Type null, which fails the check. An announcement without an id
            // does nothing.
            if (item?.Type == NotificationType.Announcement && item.AnnouncementId.HasValue)
            {
                var notice = await _noticeService.GetNoticeDetail(item.AnnouncementId.Value);
                // If no notice comes back, nothing opens.
                if (notice != null)
                {
                    // Opens the notice in a new navigation stack of its own rather than on this
                    // tab's stack.
                    await CoreMethods.PushPageModelWithNewNavigation<NoticeDetailsPageModel>(notice);
                }
            }
        }
    }
}
