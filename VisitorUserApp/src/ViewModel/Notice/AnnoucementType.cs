/*
 * Announcement kinds with default numbering: Normal is 0 and Event is 1.
 */
namespace VisitorUserApp.ViewModel.Notice
{
    public enum AnnoucementType
    {
        Normal,
        Event
    }
}
