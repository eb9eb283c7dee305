/*
 * Home item kinds with default numbering: Appointment is 0 and Event is 1.
 */
namespace VisitorUserApp.ViewModel
{
    public enum HomeDataType
    {
        Appointment,
        Event
    }
}
