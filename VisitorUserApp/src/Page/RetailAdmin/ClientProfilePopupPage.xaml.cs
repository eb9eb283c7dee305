/*
 * Shows a popup with an appointment's customer photo, name and phone number. The constructor
 * stores the view model and then copies those three values into the named controls. The button
 * closes the popup, and tapping opens the device dialer with that number.
 */
using Rg.Plugins.Popup.Services;
using System;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientProfilePopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        RetailAppointmentViewModel cbl;
        public RetailAppointmentViewModel Appointment
        {
            get { return cbl; }
            set
            {
                // The setter skips the change notification when the same or an equal view model is
                // assigned again.
                if (Equals(cbl, value))
                {
                    return;
                }
                cbl = value;
                OnPropertyChanged();
            }
        }
        public ClientProfilePopupPage(RetailAppointmentViewModel vm)
        {
            InitializeComponent();
            // The view model must not be null, because the following lines read its members.
            Appointment = vm;
            imgPhoto.Source=Appointment.CustomerPhotoUrl;
            lblName.Text = Appointment.CustomerName;
            lblPhone.Text = Appointment.Phone;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Removes this popup from the popup stack with an animation.
            await Navigation.PopPopupAsync(true);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            try
            {
                // Adds the number to a tel: URI, so a phone value of 123 gives tel:123. Any
                // exception from Launcher is caught, so the tap then has no effect.
                await Launcher.OpenAsync("tel:"+Appointment.Phone);
            }
            catch (Exception ex)
            {
            }
        }

    }
}
