/*
 * Shows the app user's retail bookings as a list. Each time the view appears, a command runs or a
 * "RefreshBooking" message arrives from MembershipService, it fetches the user's appointments from
 * the company service. Each record is mapped into a RetailAppointmentViewModel with a display
 * label, photo, products, localized status and currency strings, and the bound Appointments
 * collection is then replaced. The history and detail navigation commands share the base
 * PressEnabled flag, so a second tap is ignored while a page push is still running. The message
 * subscription made in the constructor is removed only in the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Enum;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.Services;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Booking;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Booking
{
    public class RetailBookingPageModel : BasePageModel
    {
        /// <summary>
        /// Source of all list data; GetAppointmentListAsync calls its GetAppointmentByAppUser on
        /// every reload.
        /// </summary>
        private readonly ICompanyService _companyService;
        #region Bindings
        ICommand addBookingCommand;
        /// <summary>
        /// Like every bound property here, the setter raises PropertyChanged only when the new
        /// value differs from the stored one.
        /// </summary>
        public ICommand AddBookingCommand
        {
            get { return addBookingCommand; }
            set
            {
                if (Equals(addBookingCommand, value))
                    return;

                addBookingCommand = value;
                RaisePropertyChanged(nameof(AddBookingCommand));
            }
        }

        ICommand viewBookingDetailCommand;
        public ICommand ViewBookingDetailCommand
        {
            get { return viewBookingDetailCommand; }
            set
            {
                if (Equals(viewBookingDetailCommand, value))
                    return;

                viewBookingDetailCommand = value;
                RaisePropertyChanged(nameof(ViewBookingDetailCommand));
            }
        }

        ICommand refreshBookingCommand;
        public ICommand RefreshBookingCommand
        {
            get { return refreshBookingCommand; }
            set
            {
                if (Equals(refreshBookingCommand, value))
                    return;

                refreshBookingCommand = value;
                RaisePropertyChanged(nameof(RefreshBookingCommand));
            }
        }

        ICommand goHistoryCommand;
        public ICommand GoHistoryCommand
        {
            get { return goHistoryCommand; }
            set
            {
                if (Equals(goHistoryCommand, value))
                    return;

                goHistoryCommand = value;
                RaisePropertyChanged(nameof(GoHistoryCommand));
            }
        }

        ICommand getAppointmentListCommand;
        public ICommand GetAppointmentListCommand
        {
            get { return getAppointmentListCommand; }
            set
            {
                if (Equals(getAppointmentListCommand, value))
                    return;

                getAppointmentListCommand = value;
                RaisePropertyChanged(nameof(GetAppointmentListCommand));
            }
        }

        /// <summary>
        /// Within this class it is only ever set to false, at the end of GetAppointmentListAsync,
        /// so a bound refresh indicator stops once a reload has built the new list.
        /// </summary>
        bool isListRefreshing = false;
        public bool IsListRefreshing
        {
            get
            {
                return isListRefreshing;
            }
            set
            {
                if (isListRefreshing == value)
                    return;
                isListRefreshing = value;
                RaisePropertyChanged(nameof(IsListRefreshing));
            }
        }

        /// <summary>
        /// Passed as-is to RetailBookingDetailPageModel when ViewBookingDetailCommand runs, so the
        /// view must set it first; a null value is passed through unchanged.
        /// </summary>
        RetailAppointmentViewModel selectedAppointment;
        public RetailAppointmentViewModel SelectedAppointment
        {
            get { return selectedAppointment; }
            set
            {
                if (Equals(selectedAppointment, value))
                    return;

                selectedAppointment = value;
                RaisePropertyChanged(nameof(SelectedAppointment));
            }
        }

        /// <summary>
        /// Cleared at the start of each reload and then swapped for a new collection, so bindings
        /// rely on the setter's change notification as well as the collection events.
        /// </summary>
        ObservableCollection<RetailAppointmentViewModel> appointments = new ObservableCollection<RetailAppointmentViewModel>();
        public ObservableCollection<RetailAppointmentViewModel> Appointments
        {
            get { return appointments; }
            set
            {
                if (Equals(appointments, value))
                    return;

                appointments = value;
                RaisePropertyChanged(nameof(Appointments));
            }
        }
        #endregion Bindings
        public RetailBookingPageModel(ICompanyService companyService)
        {
            _companyService = companyService;
            #region Commands
            AddBookingCommand = new Command(async () => await AddBookingAsync());
            ViewBookingDetailCommand = new Command(async () => await ViewBookingDetailAsync());
            // Refresh and GetAppointmentList both run the same full reload.
            RefreshBookingCommand = new Command(async () => await GetAppointmentListAsync());
            GoHistoryCommand = new Command(async () => await GoHistoryAsync());
            GetAppointmentListCommand = new Command(async () => await GetAppointmentListAsync());
            #endregion Commands
            // Execute starts the async reload and returns at its first await, so the dialog opened
            // here is hidden almost at once, while the reload shows and hides its own loading
            // dialog.
            MessagingCenter.Subscribe<MembershipService>(this, "RefreshBooking", (s) =>
            {
                using (var userDialog = UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    GetAppointmentListCommand.Execute(null);
                    UserDialogs.Instance.HideLoading();
                }
            });
        }

        /// <summary>
        /// The flag is cleared before the push and restored after it completes, so repeated taps
        /// during navigation return early.
        /// </summary>
        async Task GoHistoryAsync()
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;
            await base.CoreMethods.PushPageModelWithNewNavigation<RetailBookingHistoryPageModel>();
            PressEnabled = true;
        }

        async Task ViewBookingDetailAsync()
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;
            await base.CoreMethods.PushPageModelWithNewNavigation<RetailBookingDetailPageModel>(SelectedAppointment);

            PressEnabled = true;
        }

        /// <summary>
        /// Reloads the list every time the page appears, including on return from the history or
        /// detail pages; base handling runs first.
        /// </summary>
        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GetAppointmentListAsync();
        }

        /// <summary>
        /// Builds the whole list in a local List before publishing it, so the bound collection
        /// changes once rather than once per item. The local name appointments shadows the field,
        /// and the field is only reached through the Appointments property.
        /// </summary>
        async Task GetAppointmentListAsync()
        {
            using (var userDialog = UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // Empties the visible list before the fetch, so stale rows do not remain on screen
                // while the new data loads.
                Appointments.Clear();
                var list = await _companyService.GetAppointmentByAppUser();
                var appointments = new List<RetailAppointmentViewModel>();

                foreach (var item in list)
                {
                    var appointment = new RetailAppointmentViewModel();
                    appointment.Id = item.Id;
                    appointment.IsPaid = item.IsPaid;
                    // Staff is always created, even when the record has no staff, so the row can
                    // bind to Staff.Name and Staff.PhotoUrl in every case.
                    appointment.Staff = new RetailStaffViewModel();
                    if (item.Staff != null)
                    {
                        appointment.Staff.Id = item.Staff.Id.ToString();
                        appointment.Staff.JobTitle = item.Staff.JobTitle;
                        appointment.Staff.Name = item.Staff.Name;
                        appointment.Staff.PhotoUrl = $"{Utils.GetPhotoDomain()}{item.Staff.PhotoUrl}";
                    }
                    else
                    {
                        // With no staff, the label comes from the first product's type; if there
                        // are no products, firstProdType is null and the name is left unset.
                        // Example: a dine-in order with quantities 2 and 3 gives the localized
                        // "DineIn (5 Items)".
                        var firstProdType = item.Products.FirstOrDefault()?.ProductType;
                        if (firstProdType.HasValue)
                        {
                            switch (firstProdType.Value)
                            {
                                case ProductType.NormalProduct:
                                    if (item.FulfillmentMethod == FulfillmentMethod.DineInOrder)
                                    {
                                        appointment.Staff.Name = $"{AppResources.DineIn}" +
                                            $" ({item.Products.Sum(x => x.BookedQuantity)}" +
                                            $" {AppResources.Items})";
                                    }
                                    else if (item.FulfillmentMethod == FulfillmentMethod.SelfPickUp)
                                    {
                                        appointment.Staff.Name = $"{AppResources.SelfPickUp}" +
                                            $" ({item.Products.Sum(x => x.BookedQuantity)}" +
                                            $" {AppResources.Items})";
                                    }
                                    else if (item.FulfillmentMethod == FulfillmentMethod.InHouseDelivery ||
                                            item.FulfillmentMethod == FulfillmentMethod.ThirdPartyDelivery)
                                    {
                                        appointment.Staff.Name = $"{AppResources.Delivery}" +
                                            $" ({item.Products.Sum(x => x.BookedQuantity)}" +
                                            $" {AppResources.Items})";
                                    }
                                    else
                                    {
                                        appointment.Staff.Name = $"{AppResources.PreOrder}" +
                                            $" ({item.Products.Sum(x => x.BookedQuantity)}" +
                                            $" {AppResources.Items})";
                                    }
                                    break;
                                case ProductType.ServiceProduct:
                                    appointment.Staff.Name = AppResources.Services;
                                    break;
                                case ProductType.Reservation:
                                    appointment.Staff.Name = AppResources.Reservation;
                                    break;
                                case ProductType.Freebie:
                                    appointment.Staff.Name = AppResources.Freebie;
                                    break;
                                // Other product types leave Staff.Name unset.
                                default:
                                    break;
                            }
                        }

                        // Uses the first image of the first product; when there is none, the URL
                        // is only the photo domain prefix.
                        appointment.Staff.PhotoUrl = $"{Utils.GetPhotoDomain()}{item.Products.FirstOrDefault()?.ImageUrls?.FirstOrDefault()}";
                    }

                    foreach (var prod in item.Products)
                    {
                        var vm = new ProductViewModel();
                        vm.Id = prod.Id;
                        vm.ProductType = prod.ProductType;
                        vm.Name = prod.Name;
                        vm.SellingPrice = prod.SellingPrice;
                        // DisplayPrice starts as the selling price and is blanked below when the
                        // amount formats as "0.00", so free items show no price.
                        vm.DisplayPrice = prod.SellingPrice;
                        vm.IsOriginalPriceShow = prod.IsOriginalPriceShow;
                        // The promotion flag is always the opposite of the original-price flag, so
                        // exactly one of the two is true.
                        vm.IsPromotionPriceShow = !prod.IsOriginalPriceShow;
                        if (Utils.GetMoneyValueOnly(prod.SellingPrice) == "0.00")
                        {
                            vm.DisplayPrice = "";
                        }
                        vm.ShortDescription = prod.ShortDesc;
                        vm.FullDescription = prod.FullDesc;
                        vm.SelectedQuantity = prod.BookedQuantity;
                        // ImageUrl holds the first image, while ImageUrlList gets every image,
                        // each prefixed with the photo domain.
                        vm.ImageUrl = $"{Utils.GetPhotoDomain()}{prod.ImageUrls.FirstOrDefault()}";
                        foreach (var img in prod.ImageUrls)
                        {
                            vm.ImageUrlList.Add($"{Utils.GetPhotoDomain()}{img}");
                        }
                        appointment.Products.Add(vm);
                        // Builds a comma-joined product list with a trailing comma that is trimmed
                        // after the loop; for example, "Latte,Muffin," becomes "Latte,Muffin".
                        appointment.ServicesOrdered = $"{appointment.ServicesOrdered}{prod.Name},";

                        foreach (var contact in prod.Contacts)
                        {
                            var con = new ContactViewModel();
                            con.ContactType = contact.ContactType;
                            con.Display = contact.Display;
                            con.Url = contact.Url;
                            vm.Contacts.Add(con);
                        }
                    }
                    appointment.ServicesOrdered = appointment.ServicesOrdered.TrimEnd(',');

                    // StartTime and EndTime are nullable on the item; a missing one falls back to
                    // the default value so the rest of the list still loads.
                    appointment.StartTime = item.StartTime.GetValueOrDefault();
                    // Only the first product decides whether the booking counts as a service
                    // booking.
                    appointment.IsServiceProduct = item.Products.FirstOrDefault()?.ProductType == ProductType.ServiceProduct;
                    appointment.EndTime = item.EndTime.GetValueOrDefault();

                    appointment.Location = item.Location;
                    appointment.Remarks = item.Remarks;

                    // Starts as the raw enum name. The four known statuses are replaced with
                    // localized text, and any other status keeps its enum name.
                    appointment.Status = item.AppointmentStatus.ToString();
                    if (item.AppointmentStatus == DTO.Booking.AppointmentStatus.Pending)
                    {
                        appointment.Status = AppResources.Pending;
                    }
                    else if (item.AppointmentStatus == DTO.Booking.AppointmentStatus.Approved)
                    {
                        appointment.Status = AppResources.Approved;
                        // An approved booking that contains any normal product is shown as
                        // Accepted rather than Approved.
                        if (item.Products.FirstOrDefault(x => x.ProductType == ProductType.NormalProduct) != null)
                        {
                            appointment.Status = AppResources.Accepted;
                        }

                    }
                    else if (item.AppointmentStatus == DTO.Booking.AppointmentStatus.Rejected)
                    {
                        appointment.Status = AppResources.Rejected;
                    }
                    else if (item.AppointmentStatus == DTO.Booking.AppointmentStatus.Cancelled)
                    {
                        appointment.Status = AppResources.Cancelled;
                    }

                    // The colour is looked up from the raw enum name, not the localized text, so
                    // it does not depend on the display language.
                    appointment.StatusColor = Utils.GetAppointmentStatusColor(item.AppointmentStatus.ToString());

                    // Uses the record's nullable times, not the defaulted ones above. 09:00 to
                    // 10:30 gives "90 mins"; if either time is null, the number is empty and the
                    // text is just " mins".
                    appointment.Durations = $"{(item.EndTime - item.StartTime)?.TotalMinutes.ToString()} {AppResources.mins}";
                    // Money fields that are zero or less are left unset; set values are the
                    // currency code plus the amount with two decimals.
                    if (item.MemberDiscount > 0)
                    {
                        appointment.MemberDiscount = Utils.GetCurrencyCode() + item.MemberDiscount.ToString("N2");
                    }
                    if (item.DiscountValue > 0)
                    {
                        // The shown discount leaves out the member discount, which is listed
                        // separately: DiscountValue 15 with MemberDiscount 5 shows the currency
                        // code followed by "10.00".
                        appointment.DiscountValue = Utils.GetCurrencyCode() + (item.DiscountValue - item.MemberDiscount).ToString("N2");
                    }
                    if (item.DeliveryFee > 0)
                    {
                        appointment.DeliveryFee = Utils.GetCurrencyCode() + item.DeliveryFee.ToString("N2");
                    }
                    // Unlike the optional amounts above, the grand total is always set, even when
                    // it is zero.
                    appointment.GrandTotal = Utils.GetCurrencyCode() + item.GrandTotal.ToString("N2");

                    appointments.Add(appointment);
                }

                // Publishing a new collection raises PropertyChanged once. The loading dialog is
                // then hidden and the refresh flag cleared, and the using block disposes the
                // dialog on exit.
                Appointments = new ObservableCollection<RetailAppointmentViewModel>(appointments);
                UserDialogs.Instance.HideLoading();
                IsListRefreshing = false;
            }
        }

        /// <summary>
        /// Switches to the branch details tab first and sends "MESSENGER_OPEN_SERVICE" only after
        /// the switch completes, with this page model as the sender.
        /// </summary>
        async Task AddBookingAsync()
        {
            await base.CoreMethods.SwitchSelectedTab<BranchDetailsPageModel>();
            MessagingCenter.Send(this, "MESSENGER_OPEN_SERVICE");
        }

        /// <summary>
        /// The "RefreshBooking" subscription is removed only here, when the object is finalized, so
        /// the handler stays registered until then.
        /// </summary>
        ~RetailBookingPageModel()
        {
            MessagingCenter.Unsubscribe<MembershipService>(this, "RefreshBooking");
        }
    }
}
