/*
 * Event registration states in which Unregisterd, Unregistered and Cancelled all share the value
 * 0.
 */
namespace VisitorUserApp.ViewModel.Event
{
    public enum RegistrationStatus
    {
        Unregisterd = 0,
        Unregistered = Unregisterd,
        Registered = 1,
        OnWaitingList = 2,
        Cancelled = Unregisterd
    }
}
