/*
 * Appointment states numbered from 1, with Freebie as a fifth state.
 */
namespace VisitorUserApp.DTO.Booking
{
    public enum AppointmentStatus
    {
        Pending = 1,
        Approved = 2,
        Rejected = 3,
        Cancelled = 4,
        Freebie = 5
    }
}
