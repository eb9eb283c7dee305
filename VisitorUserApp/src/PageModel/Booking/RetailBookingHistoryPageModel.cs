/*
 * Loads the retail appointment history returned by GetAppointmentHistoryByAppUser and turns each
 * record into a RetailAppointmentViewModel holding display-ready text: a staff or order-type
 * label, product rows, localized status, duration and currency amounts. GetHistoryAsync does this
 * work and is reached both when the view appears and through RefreshBookingCommand. Tapping an
 * entry runs ViewBookingDetailCommand, which opens the detail page model with SelectedAppointment.
 * PressEnabled blocks repeated taps while that navigation is in progress. IsListRefreshing is
 * cleared at the end of each load so the refresh indicator stops.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Enum;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Booking;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace VisitorUserApp.PageModel.Booking
{
    public class RetailBookingHistoryPageModel : BasePageModel
    {
        #region Variable Declaration
        /// <summary>
        /// Supplies the appointment history; injected through the constructor and used only by
        /// GetHistoryAsync.
        /// </summary>
        private readonly ICompanyService _companyService;
        #endregion


        #region Property Declaration

        #region Commands

        ICommand _viewBookingDetailCommand;
        public ICommand ViewBookingDetailCommand
        {
            get => _viewBookingDetailCommand;
            set
            {
                // Skips the property-changed notification when the same command instance is
                // assigned again.
                if (Equals(_viewBookingDetailCommand, value))
                {
                    return;
                }
                _viewBookingDetailCommand = value;
                RaisePropertyChanged(nameof(ViewBookingDetailCommand));
            }
        }


        ICommand _refreshBookingCommand;
        public ICommand RefreshBookingCommand
        {
            get => _refreshBookingCommand;
            set
            {
                if (Equals(_refreshBookingCommand, value))
                {
                    return;
                }
                _refreshBookingCommand = value;
                RaisePropertyChanged(nameof(RefreshBookingCommand));
            }
        }
        #endregion




        #region Normal Properties

        bool isListRefreshing;
        public bool IsListRefreshing
        {
            get => isListRefreshing;
            set
            {
                if (isListRefreshing == value)
                {
                    return;
                }
                isListRefreshing = value;
                RaisePropertyChanged(nameof(IsListRefreshing));
            }

        }

        /// <summary>
        /// Holds the tapped list entry, which is then handed to the detail page as its init data.
        /// </summary>
        RetailAppointmentViewModel _selectedAppointment;
        public RetailAppointmentViewModel SelectedAppointment
        {
            get => _selectedAppointment;
            set
            {
                if (Equals(_selectedAppointment, value))
                {
                    return;
                }
                _selectedAppointment = value;
                RaisePropertyChanged(nameof(SelectedAppointment));
            }
        }


        /// <summary>
        /// Starts non-null so the Clear call in GetHistoryAsync works on the very first load.
        /// </summary>
        private ObservableCollection<RetailAppointmentViewModel> _appointments = new ObservableCollection<RetailAppointmentViewModel>();
        public ObservableCollection<RetailAppointmentViewModel> Appointments
        {
            get => _appointments;
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check; a
                // new collection instance always raises the notification.
                if (Equals(this.Appointments, value))
                    return;

                _appointments = value;
                RaisePropertyChanged(nameof(Appointments));
            }
        }
        #endregion

        #endregion

        #region Constructor
        public RetailBookingHistoryPageModel(ICompanyService companyService)
        {
            this._companyService = companyService;

            // Neither command supplies a CanExecute, so repeat taps are filtered by PressEnabled
            // inside ViewBookingDetailAsync instead.
            ViewBookingDetailCommand = new Command(async () => await ViewBookingDetailAsync());
            RefreshBookingCommand = new Command(async () => await GetHistoryAsync());
        }

        #endregion

        #region MyRegion
        /// <summary>
        /// Runs on every appearance, so coming back from the detail page reloads the whole list
        /// from the service.
        /// </summary>
        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GetHistoryAsync();
        }
        #endregion
        #region Methods

        private async Task ViewBookingDetailAsync()
        {
            // PressEnabled acts as a shared tap gate: it is false while the push is awaited and
            // true again afterwards.
            if (PressEnabled == false)
                return;

            PressEnabled = false;
            // SelectedAppointment goes to RetailBookingDetailPageModel as navigation data on a new
            // navigation stack.
            await CoreMethods.PushPageModelWithNewNavigation<RetailBookingDetailPageModel>(SelectedAppointment);
            PressEnabled = true;
        }

        #region api

        private async Task GetHistoryAsync()
        {
            // The using declaration disposes the loading dialog when the method exits, including
            // on an early exception.
            using var _ = UserDialogs.Instance.Loading(AppResources.Loading);

            // Empties the bound list before the await, so the list is blank while the request is
            // running; it is later replaced, not refilled.
            Appointments.Clear();
            var appointments = await this._companyService.GetAppointmentHistoryByAppUser();
            List<RetailAppointmentViewModel> appts = new List<RetailAppointmentViewModel>();

            foreach (var appointment in appointments)
            {
                RetailAppointmentViewModel appt = new RetailAppointmentViewModel();
                appt.Id = appointment.Id;
                appt.Staff = new RetailStaffViewModel();

                // A real staff member is shown when one is present; otherwise the label and photo
                // come from the first product.
                if (appointment.Staff != null)
                {
                    appt.Staff.Id = appointment.Staff.Id.ToString();
                    appt.Staff.JobTitle = appointment.Staff.JobTitle;
                    appt.Staff.Name = appointment.Staff.Name;
                    appt.Staff.PhotoUrl = Utils.GetPhotoDomain() + appointment.Staff.PhotoUrl;
                }
                else
                {
                    // Example: first product NormalProduct with SelfPickUp and booked quantities 2
                    // and 3 gives "SelfPickUp (5 Items)" in localized text. With no products the
                    // type is null, the default case runs and Name stays unset.
                    switch (appointment.Products.FirstOrDefault()?.ProductType)
                    {
                        case ProductType.NormalProduct:
                            if (appointment.FulfillmentMethod == FulfillmentMethod.DineInOrder)
                                appt.Staff.Name = $"{AppResources.DineIn} ({appointment.Products.Sum(x => x.BookedQuantity)} {AppResources.Items})";
                            else if (appointment.FulfillmentMethod == FulfillmentMethod.SelfPickUp)
                                appt.Staff.Name = $"{AppResources.SelfPickUp} ({appointment.Products.Sum(x => x.BookedQuantity)} {AppResources.Items})";
                            else if (appointment.FulfillmentMethod == FulfillmentMethod.InHouseDelivery || appointment.FulfillmentMethod == FulfillmentMethod.ThirdPartyDelivery)
                                appt.Staff.Name = $"{AppResources.Delivery} ({appointment.Products.Sum(x => x.BookedQuantity)} {AppResources.Items})";
                            else
                                appt.Staff.Name = $"{AppResources.PreOrder} ({appointment.Products.Sum(x => x.BookedQuantity)} {AppResources.Items})";
                            break;
                        case ProductType.ServiceProduct:
                            appt.Staff.Name = AppResources.Services;
                            break;
                        case ProductType.Reservation:
                            appt.Staff.Name = AppResources.Reservation;
                            break;
                        default:
                            break;
                    }

                    // A service product uses the bundled image name "ic_supriseme". Any other
                    // case, including an empty product list, uses the photo domain plus the first
                    // image URL, which may be null.
                    appt.Staff.PhotoUrl = appointment.Products.FirstOrDefault()?.ProductType != ProductType.ServiceProduct ? Utils.GetPhotoDomain() + appointment.Products.FirstOrDefault()?.ImageUrls?.FirstOrDefault() : "ic_supriseme";
                }


                foreach (var item in appointment.Products)
                {
                    ProductViewModel product = new ProductViewModel();
                    product.Name = item.Name;
                    product.ProductType = item.ProductType;
                    product.SellingPrice = item.SellingPrice;
                    product.DisplayPrice = item.SellingPrice;

                    // A zero price leaves DisplayPrice blank, while SellingPrice keeps the raw
                    // value.
                    if (Utils.GetMoneyValueOnly(item.SellingPrice) == "0.00")
                    {
                        product.DisplayPrice = "";
                    }

                    product.ShortDescription = item.ShortDesc;
                    product.SelectedQuantity = item.BookedQuantity;
                    // ImageUrl holds only the first image; ImageUrlList below collects every image
                    // with the same domain prefix.
                    product.ImageUrl = Utils.GetPhotoDomain() + item.ImageUrls.FirstOrDefault();
                    foreach (var photo in item.ImageUrls)
                    {
                        product.ImageUrlList.Add(Utils.GetPhotoDomain() + photo);
                    }
                    appt.Products.Add(product);

                    // Builds a comma-separated list of names, for example "Tea,Cake,", and the
                    // trailing comma is trimmed after the loop.
                    appt.ServicesOrdered = appt.ServicesOrdered + item.Name + ",";

                    // Get Google Map and phone number from product
                    foreach (var c in item.Contacts)
                    {
                        ContactViewModel contact = new ContactViewModel();
                        contact.ContactType = c.ContactType;
                        contact.Display = c.Display;
                        contact.Url = c.Url;
                        product.Contacts.Add(contact);
                    }
                }

                // Example: "Tea,Cake," becomes "Tea,Cake".
                appt.ServicesOrdered = appt.ServicesOrdered.TrimEnd(',');

                // StartTime and EndTime are nullable on the record and are unwrapped with Value
                // here and in the duration calculation.
                appt.StartTime = appointment.StartTime.Value;
                // The flag follows only the first product's type.
                appt.IsServiceProduct = appointment.Products.FirstOrDefault()?.ProductType == ProductType.ServiceProduct; // iconGeneralOrdering, don't need to show date time
                appt.EndTime = appointment.EndTime.Value;
                appt.Location = appointment.Location;
                appt.Remarks = appointment.Remarks;
                appt.Status = appointment.AppointmentStatus.ToString(); // Compare data, so no translation here
                if (appointment.AppointmentStatus == AppointmentStatus.Pending)
                {
                    // Only these four statuses get translated text; any other value keeps the raw
                    // enum name set above.
                    appt.Status = AppResources.Pending;
                }
                else if (appointment.AppointmentStatus == AppointmentStatus.Approved)
                {
                    // The Accepted wording replaces Approved when any product in the order, not
                    // only the first, is a NormalProduct.
                    appt.Status = AppResources.Approved;

                    // Normal product need ask confirmation, service product no need
                    if(appointment.Products.FirstOrDefault(x => x.ProductType == ProductType.NormalProduct) != null)
                    {
                        appt.Status = AppResources.Accepted;
                    }
                }
                else if (appointment.AppointmentStatus == AppointmentStatus.Rejected)
                {
                    appt.Status = AppResources.Rejected;
                }
                else if (appointment.AppointmentStatus == AppointmentStatus.Cancelled)
                {
                    appt.Status = AppResources.Cancelled;
                }
                // The colour lookup gets the untranslated enum name, so it does not depend on the
                // UI language.
                appt.StatusColor = Utils.GetAppointmentStatusColor(appointment.AppointmentStatus.ToString());



                // Example: 10:00 to 11:30 gives 90 total minutes, shown as "90 mins" with the
                // localized unit.
                appt.Durations = (appointment.EndTime - appointment.StartTime).Value.TotalMinutes.ToString() + " " + AppResources.mins;

                // Each amount is formatted only when it is positive; otherwise the view model
                // field is left unset.
                if (appointment.MemberDiscount > 0)
                    appt.MemberDiscount = Utils.GetCurrencyCode() + appointment.MemberDiscount.ToString("N2");


                // The shown discount leaves out the member discount, which has its own line.
                // Example: DiscountValue 15 and MemberDiscount 5 give the currency code followed
                // by "10.00".
                if (appointment.DiscountValue > 0)
                    appt.DiscountValue = Utils.GetCurrencyCode() + (appointment.DiscountValue - appointment.MemberDiscount).ToString("N2");

                if (appointment.DeliveryFee > 0)
                    appt.DeliveryFee = Utils.GetCurrencyCode() + appointment.DeliveryFee.ToString("N2");

                // The grand total is always formatted, even when zero.
                appt.GrandTotal = Utils.GetCurrencyCode() + appointment.GrandTotal.ToString("N2");

                appts.Add(appt);
            }

            // Assigning a new collection raises one property change for the whole list instead of
            // one notification per added item.
            Appointments = new ObservableCollection<RetailAppointmentViewModel>(appts);
            UserDialogs.Instance.HideLoading();
            // Clears the pull-to-refresh state so the list's spinner stops after a refresh.
            IsListRefreshing = false;
        }

        #endregion

        #endregion
    }
}
