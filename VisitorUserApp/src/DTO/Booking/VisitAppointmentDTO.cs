/*
 * Describes one visit appointment for display: place, status, time range, host and company, areas,
 * QR and visitor details, preformatted date and time strings, and colors. Its constructor also
 * builds a command that hands this appointment's Id to the host main page's own detail command.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;
using FreshMvvm;
using VisitorUserApp.Page.Host;
using VisitorUserApp.PageModel.Host;

namespace VisitorUserApp.DTO.Booking
{
    public class VisitAppointmentDTO
    {
        public int Id { get; set; }
        public string VisitReason { get; set; }
        public string Block { get; set; }
        public string Floor { get; set; }
        public string Unit { get; set; }
        public VisitStatus Status { get; set; }
        public DateTime DateTimeFrom { get; set; }
        public DateTime DateTimeTo { get; set; }
        public string Remarks { get; set; }
        public string Hostname { get; set; }
        public string CompanyName { get; set; }
        public List<AreaDTO> Areas { get; set; }
        public DateTime CreatedAt { get; set; }
        public string QRUrl { get; set; }
        public string UserPhotoUrl { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string UserIdentityNo { get; set; }
        public string UserPhone { get; set; }
        public string UserSub { get; set; }
        /// <summary>
        /// DateFromTo and TimeFromTo are plain strings set by whoever fills this object; nothing
        /// here derives them from DateTimeFrom and DateTimeTo.
        /// </summary>
        public string DateFromTo { get; set; }
        public string TimeFromTo { get; set; }
        public string VisitorName { get; set; }
        public Color AppointmentBackgroundColor { get; set; }
        public Color AppointmentTextColor { get; set; }

        public VisitAppointmentDTO()
        {
            // Areas starts empty rather than null.
            Areas = new List<AreaDTO>();

            // No call is made when the app's main page is not a FreshTabbedNavigationContainer,
            // when the current tab's top page is not a HostMainPage, or when that page's
            // BindingContext is not a HostMainPageModel.
            GoAppointmentDetailCommand = new Command(async () =>
            {
                if (Xamarin.Forms.Application.Current.MainPage is FreshTabbedNavigationContainer tabbedPage)
                {
                    var navPage = tabbedPage.CurrentPage as NavigationPage;
                    if (navPage.CurrentPage is HostMainPage)
                    {
                        var page = (navPage.CurrentPage as HostMainPage).BindingContext as HostMainPageModel;
                        if (page != null)
                        {
                            // Id is read when the command runs, not when it is built. So if Id is
                            // set to 42 after construction, 42 is what gets passed.
                            page.GoAppointmentDetailCommand.Execute(Id);
                        }
                    }
                }
            });
        }

        public ICommand GoAppointmentDetailCommand { get; set; }
    }
}
