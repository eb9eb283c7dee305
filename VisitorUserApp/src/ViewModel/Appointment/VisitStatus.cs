/*
 * Visit states with default numbering, from Pending at 0 up to Deleted at 4.
 */
namespace VisitorUserApp.ViewModel.Appointment
{
    public enum VisitStatus
    {
        Pending,
        Approved,
        Rejected,
        Cancelled,
        Deleted
    }
}
