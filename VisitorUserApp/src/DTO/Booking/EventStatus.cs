/*
 * Event registration states with default numbering: Registerd is 0 and OnWaitingList is 1.
 */
namespace VisitorUserApp.DTO.Booking
{
    public enum EventStatus
    {
        Registerd,
        OnWaitingList
    }
}
