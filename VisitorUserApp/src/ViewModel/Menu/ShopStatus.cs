/*
 * Shop states with default numbering: Open is 0, Closed is 1 and TemporarilyClosed is 2.
 */
namespace VisitorUserApp.ViewModel.Menu
{
    public enum ShopStatus
    {
        Open,
        Closed,
        TemporarilyClosed
    }
}
