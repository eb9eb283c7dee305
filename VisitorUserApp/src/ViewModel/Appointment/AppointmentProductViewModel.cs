using VisitorUserApp.ViewModel.Menu;

namespace VisitorUserApp.ViewModel.Appointment
{
    /// <summary>
    /// A product of an existing appointment, handed to the page that edits its quantity.
    /// </summary>
    public class AppointmentProductViewModel
    {
        public int AppointmentId { get; set; }
        public ProductViewModel ProductViewModel { get; set; }
    }
}
