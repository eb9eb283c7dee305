/*
 * Sets the SelectedQuantity of one product within one appointment, for the given AppSub.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class UpdateAppointmentProductDTO
    {
        public int ProductId { get; set; }
        public int AppointmentId { get; set; }
        public string AppSub { get; set; }
        public int SelectedQuantity { get; set; }
    }
}
