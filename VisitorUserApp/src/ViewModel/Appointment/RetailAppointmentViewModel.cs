using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Page.RetailAdmin;
using VisitorUserApp.PageModel.RetailAdmin;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Booking;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.ViewModel.Appointment
{
    /// <summary>
    /// Row model for one appointment in the retail manager list; its commands forward the row
    /// itself to the AppointmentManagerPageModel of the page currently shown.
    /// </summary>
    public class RetailAppointmentViewModel
    {
        #region Staff Get from appointment
        public int Id { get; set; }
        public RetailStaffViewModel Staff { get; set; }
        public DateTime? StartTime { get; set; }
        public string Location { get; set; }
        public string Status { get; set; }
        public DTO.Booking.AppointmentStatus AppointmentStatus { get; set; }
        public Enum.FulfillmentMethod FulfillmentMethod { get; set; }
        public Enum.FulfillmentStatus FulfillmentStatus { get; set; }
        public Color StatusColor { get; set; }
        public DateTime? EndTime { get; set; }
        public string Durations { get; set; }
        public bool IsServiceProduct { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Remarks row is hidden for both null and empty remarks.
        /// </summary>
        public bool RemarkVisibility => !string.IsNullOrEmpty(this.Remarks);
        public string CustomerName { get; set; }
        public string CustomerPhotoUrl { get; set; }
        public string Phone { get; set; }
        public string CreatedAt { get; set; }
        public ICommand ApproveCommand { get; set; }
        public ICommand DeclineCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public string ApproveButtonName { get; set; }
        #endregion

        public int BranchId { get; set; }
        public bool IsPaid { get; set; }
        public string MemberDiscount { get; set; }
        public string DeliveryFee { get; set; }
        public string GrandTotal { get; set; }
        public string DiscountValue { get; set; }
        public List<ProductViewModel> Products { get; set; } = new List<ProductViewModel>();
        public string ServicesOrdered { get; set; } = "";

        public RetailAppointmentViewModel()
        {
            // The page model is reached through the live navigation stack, so the command does
            // nothing unless the root is a tabbed container whose selected tab is a NavigationPage
            // showing AppointmentManagerPage.
            this.ApproveCommand = new Command(() =>
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading)) {
                    if (Xamarin.Forms.Application.Current.MainPage is FreshMvvm.FreshTabbedNavigationContainer tabPage) {
                        if (tabPage.CurrentPage is NavigationPage nav) {
                            if (nav.CurrentPage is AppointmentManagerPage appt) {
                                if (appt.BindingContext is AppointmentManagerPageModel pm) {
                                    // An appointment without a staff member goes to staff
                                    // selection first instead of being approved directly.
                                    if (string.IsNullOrEmpty(this.Staff?.Id)) {
                                        pm.GoToStaffSelectionCommand.Execute(this);
                                    } else {
                                        pm.ApproveAppointmentCommand.Execute(this);
                                    }
                                }
                            }
                        }
                    }
                    // The loading dialog is hidden here and again when the using block disposes
                    // it.
                    UserDialogs.Instance.HideLoading();
                }

            });
            this.DeclineCommand = new Command(() =>
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    if (Xamarin.Forms.Application.Current.MainPage is FreshMvvm.FreshTabbedNavigationContainer tabPage)
                    {
                        if (tabPage.CurrentPage is NavigationPage nav)
                        {
                            if (nav.CurrentPage is AppointmentManagerPage appt)
                            {
                                if (appt.BindingContext is AppointmentManagerPageModel pm)
                                {
                                    // Decline forwards the row to the page model's reject command.
                                    pm.RejectAppointmentCommand.Execute(this);
                                }
                            }
                        }
                    }
                    UserDialogs.Instance.HideLoading();
                }
            });
            // Async lambda, so Command runs it as async void and the caller does not wait for the
            // confirmation.
            this.CancelCommand = new Command(async () =>
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {

                    if (Xamarin.Forms.Application.Current.MainPage is FreshMvvm.FreshTabbedNavigationContainer tabPage)
                    {
                        if (tabPage.CurrentPage is NavigationPage nav)
                        {
                            if(nav.CurrentPage is AppointmentManagerPage appt)
                            {
                                if(appt.BindingContext is AppointmentManagerPageModel pm)
                                {
                                    // The loading dialog stays up while the confirmation alert is
                                    // shown, because the using block wraps the await.
                                    if(await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Confirmation","Are you sure to cancel this appointment ? ","OK","Cancel"))
                                    {
                                        // Cancelling uses the same reject command as Decline; the
                                        // only difference is the confirmation prompt before it.
                                        pm.RejectAppointmentCommand.Execute(this);
                                    }
                                }
                            }
                        }
                    }
                    UserDialogs.Instance.HideLoading();
                }
            });
        }
    }
}
