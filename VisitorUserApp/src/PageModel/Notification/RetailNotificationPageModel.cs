/*
 * Lists the signed-in user's notifications and, when one is chosen, opens the screen that matches
 * its type. GetNotificationsCommand loads notifications from the user service into the private
 * NotificationSource list and fills in an icon and a duration text for each. It then publishes a
 * new collection in Notifications, newest first, and clears IsRefreshing.
 * SelectNotificationCommand reads SelectedNotification and branches on its Type. Appointments and
 * announcements are first fetched by id and mapped into view models before a detail page is pushed
 * on a new navigation stack, while lucky-draw, voucher and loyalty notifications push their list
 * pages without an argument. The selection is cleared at the end.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Notification;
using Xamarin.Forms;

#endregion

namespace VisitorUserApp.PageModel.Notification
{
    public class RetailNotificationPageModel : BasePageModel
    {
        private readonly IUserService _userService;
        private readonly INoticeService _noticeService;
        private readonly IBookingService _bookingService;

        /// <summary>
        /// This is a working buffer that is rebuilt on each refresh; the view binds to
        /// Notifications, which is replaced with a sorted copy only after the buffer is complete.
        /// </summary>
        private IList<NotificationViewModel> notifcationSource = new List<NotificationViewModel>();

        private IList<NotificationViewModel> NotificationSource
        {
            get => notifcationSource;
            set
            {
                if (Equals(NotificationSource, value))
                {
                    return;
                }
                notifcationSource = value;
                RaisePropertyChanged(nameof(NotificationSource));
            }
        }

        private ObservableCollection<NotificationViewModel> notifications;

        /// <summary>
        /// The setter is private. The collection is replaced whole instead of being edited item by
        /// item, so each refresh raises one property change.
        /// </summary>
        public ObservableCollection<NotificationViewModel> Notifications
        {
            get => notifications;
            private set
            {
                if (Equals(Notifications, value))
                {
                    return;
                }
                notifications = value;
                RaisePropertyChanged(nameof(Notifications));
            }
        }


        private ICommand notificationCommand;

        public ICommand GetNotificationsCommand
        {
            get => notificationCommand;
            set
            {
                if (Equals(notificationCommand, value))
                {
                    return;
                }
                notificationCommand = value;
                RaisePropertyChanged(nameof(GetNotificationsCommand));
            }
        }

        private ICommand selectNotificationCommand;

        public ICommand SelectNotificationCommand
        {
            get => selectNotificationCommand;
            set
            {
                if (Equals(selectNotificationCommand, value))
                {
                    return;
                }
                selectNotificationCommand = value;
                RaisePropertyChanged(nameof(SelectNotificationCommand));
            }
        }

        private NotificationViewModel selectedNotification;

        public NotificationViewModel SelectedNotification
        {
            get => selectedNotification;
            set
            {
                if (Equals(selectedNotification, value))
                {
                    return;
                }
                selectedNotification = value;
                RaisePropertyChanged(nameof(SelectedNotification));
            }
        }

        /// <summary>
        /// Nothing in this class sets this flag to true; GetNotificationAsync only clears it once a
        /// load attempt ends.
        /// </summary>
        private bool isRefreshing;

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                if (isRefreshing == value)
                {
                    return;
                }
                isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }


        public RetailNotificationPageModel(IUserService userService, INoticeService noticeService, IBookingService bookingService)
        {
            _userService = userService;
            _noticeService = noticeService;
            _bookingService = bookingService;

            NotificationSource = new List<NotificationViewModel>();

            GetNotificationsCommand = new Command(async () => await GetNotificationAsync());
            SelectNotificationCommand = new Command(async () => await SelectNotificationAsync());
        }


        private async Task SelectNotificationAsync()
        {
            // This returns when nothing is selected, which includes the null assigned at the end
            // of this method.
            if (SelectedNotification == null)
                return;
            if (SelectedNotification.Type == NotificationType.Appointment)
            {
                // An appointment notification without an AppointmentId opens nothing; only the
                // selection reset at the end runs.
                if (SelectedNotification.AppointmentId.HasValue)
                {
                    // Disposing the loading dialog at the end of the using block hides it even if
                    // a service call throws; the explicit HideLoading calls run only on the
                    // success path.
                    using (UserDialogs.Instance.Loading(AppResources.Loading))
                    {
                        var result = await _bookingService.GetRetailAppointmentsDetailById(SelectedNotification.AppointmentId.Value);
                        var appointment = new ViewModel.Appointment.RetailAppointmentViewModel
                        {
                            Id = result.Id,
                            Staff = new ViewModel.Booking.RetailStaffViewModel()
                        };

                        // If the appointment has staff, the staff details are copied and the photo
                        // path is prefixed with the photo domain. Otherwise the label and icon
                        // come from the first product's type.
                        if (result.Staff != null)
                        {
                            appointment.Staff.Id = result.Staff.Id.ToString();
                            appointment.Staff.JobTitle = result.Staff.JobTitle;
                            appointment.Staff.Name = result.Staff.Name;
                            appointment.Staff.PhotoUrl = Utils.GetPhotoDomain() + result.Staff.PhotoUrl;
                        }
                        else
                        {
                            // For example, a first product of type ServiceProduct gives the name
                            // "Suprise Me" and the icon "ic_supriseme". Types not listed in the
                            // switch, or no products at all, leave Name unset.
                            var productType = result.Products.FirstOrDefault()?.ProductType;
                            if (productType != null)
                                switch (productType.Value)
                                {
                                    case ProductType.NormalProduct:
                                        appointment.Staff.Name = "Pre-Order";
                                        break;
                                    case ProductType.ServiceProduct:
                                        appointment.Staff.Name = "Suprise Me";
                                        break;
                                    case ProductType.Reservation:
                                        appointment.Staff.Name = "Reservation";
                                        break;
                                }
                            // With no products, the null-conditional yields null, which does not
                            // equal ServiceProduct, so the icon falls back to "ic_cart".
                            appointment.Staff.PhotoUrl = result.Products.FirstOrDefault()?.ProductType == ProductType.ServiceProduct ? "ic_supriseme" : "ic_cart";
                        }

                        // Each product becomes a menu ProductViewModel, and its name is appended
                        // with a trailing comma that is trimmed after the loop. For example, "Cut"
                        // and "Wash" build "Cut,Wash," and the trim leaves "Cut,Wash".
                        foreach (var pro in result.Products)
                        {
                            ViewModel.Menu.ProductViewModel proVM = new ViewModel.Menu.ProductViewModel
                            {
                                Name = pro.Name,
                                SellingPrice = pro.SellingPrice,
                                ShortDescription = pro.ShortDesc,
                                SelectedQuantity = pro.BookedQuantity,
                            };
                            appointment.Products.Add(proVM);
                            appointment.ServicesOrdered += pro.Name + ",";
                        }
                        appointment.ServicesOrdered = appointment.ServicesOrdered.TrimEnd(',');

                        if (result.StartTime != null)
                            appointment.StartTime = result.StartTime.Value;
                        // As at the icon choice above, an appointment with no products counts as
                        // not being a service product.
                        appointment.IsServiceProduct = result.Products.FirstOrDefault()?.ProductType == ProductType.ServiceProduct ? true : false;

                        if (result.EndTime != null)
                            appointment.EndTime = result.EndTime.Value;
                        appointment.Remarks = result.Remarks;
                        appointment.Location = result.Location;
                        appointment.Status = result.AppointmentStatus.ToString();
                        appointment.StatusColor = Utils.GetAppointmentStatusColor(result.AppointmentStatus.ToString());
                        // The duration is set only when both times are present. For example, 10:00
                        // to 11:30 gives "90 mins". TotalMinutes is a double, so a span of 90
                        // minutes 30 seconds prints "90.5 mins".
                        if (result.EndTime != null && result.StartTime != null)
                            appointment.Durations = ((result.EndTime - result.StartTime) ?? default).TotalMinutes + " mins";

                        // The detail page is pushed on a new navigation stack, with the mapped
                        // appointment passed as its argument.
                        await CoreMethods.PushPageModelWithNewNavigation<PageModel.Booking.RetailBookingDetailPageModel>(appointment);
                        UserDialogs.Instance.HideLoading();
                    }

                }
            }
            else if (SelectedNotification.Type == NotificationType.Announcement)
            {
                if (SelectedNotification.AnnouncementId.HasValue)
                {
                    using (UserDialogs.Instance.Loading(AppResources.Loading))
                    {
                        // An announcement is opened only when the fetched detail has a non-empty
                        // title; a null result or a blank title pushes nothing.
                        var result = await _noticeService.GetNoticeDetail(SelectedNotification.AnnouncementId.Value);
                        if (!string.IsNullOrEmpty(result?.Title))
                        {
                            if (result.ImageMedia != null)
                                foreach (var med in result.ImageMedia)
                                    med.Url = Utils.GetPhotoDomain() + med?.Url;
                            result.ImageUrl = result.ImageMedia?.FirstOrDefault()?.Url;
                            await CoreMethods.PushPageModelWithNewNavigation<PageModel.Notice.RetailNoticeDetailsPageModel>(result);
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            else if (SelectedNotification.Type == NotificationType.LuckyDrawEntry)
            {
                // Lucky-draw, voucher and loyalty notifications open list pages with a null
                // argument, and no detail is fetched first. A notification type matched by none of
                // these branches opens nothing.
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    await CoreMethods.PushPageModelWithNewNavigation<LuckyDraw.LuckyDrawMainPageModel>(null);
                    UserDialogs.Instance.HideLoading();
                }
            }
            else if (SelectedNotification.Type == NotificationType.BranchVoucher)
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    await CoreMethods.PushPageModelWithNewNavigation<MyVoucherListPageModel>(null);
                    UserDialogs.Instance.HideLoading();
                }
            }
            else if (SelectedNotification.Type == NotificationType.LoyaltyTransaction)
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    await CoreMethods.PushPageModelWithNewNavigation<PageModel.Loyalty.LoyaltyPointHistoryPageModel>(null);
                    UserDialogs.Instance.HideLoading();
                }
            }

            // Clearing the selection means that choosing the same row again registers as a change;
            // the null guard at the top makes this reset harmless.
            SelectedNotification = null;
        }

        /// <summary>
        /// This override only calls the base method and does not load notifications.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
        }

        private async Task GetNotificationAsync()
        {
            // While a load is running, PressEnabled is false, so further calls return immediately
            // and do not start an overlapping load.
            if (PressEnabled)
            {
                PressEnabled = false;
                try
                {
                    // The buffer is cleared before the fetch. If the fetch throws, Notifications
                    // still holds the previously published collection, because it is a separate
                    // object.
                    NotificationSource.Clear();
                    var result = await _userService.GetNotificationsByApplicationUser();
                    foreach (var item in result)
                    {
                        NotificationViewModel notificationModel = new NotificationViewModel
                        {
                            Description = item.Message,
                            Title = item.Title,
                            NotificationDateTime = item.CreatedAt,
                            Type = item.Type,
                            EventId = item.EventId,
                            VisitId = item.VisitId,
                            AnnouncementId = item.AnnouncementId,
                            AppointmentId = item.AppointmentId
                        };
                        NotificationSource.Add(notificationModel);
                    }

                    // A second pass fills in the icon and the relative-time text once all the
                    // items exist.
                    foreach (var notice in NotificationSource)
                    {
                        notice.ImageUrl = SetNotificationImage(notice.Type);
                        notice.Duration = Utils.SetNotificationDurationText(notice.NotificationDateTime);
                    }

                    // The collection is sorted newest first. For example, items created at 09:00,
                    // 12:00 and 10:00 appear in the order 12:00, 10:00, 09:00.
                    Notifications = new ObservableCollection<NotificationViewModel>(NotificationSource.OrderByDescending(x => x.NotificationDateTime).ToList());
                }
                catch (Exception)
                {
                    // The shown list stays as it is until the next refresh succeeds.
                }
                finally
                {
                    // The finally block runs on both success and failure, so the refresh can run
                    // again and the pull-to-refresh indicator stops.
                    PressEnabled = true;
                    IsRefreshing = false;
                }
            }
        }


        /// <summary>
        /// Appointment notifications get the appointment icon, and every other type gets the event
        /// icon.
        /// </summary>
        private string SetNotificationImage(NotificationType Type)
        {
            return Type == NotificationType.Appointment ? "ic_appointment_not.png" : "ic_event_not.png";
        }

    }
}
