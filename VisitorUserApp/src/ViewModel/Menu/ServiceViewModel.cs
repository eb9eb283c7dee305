namespace VisitorUserApp.ViewModel.Menu
{
    /// <summary>
    /// A service is shown like any product, so it is a product view model under its own name.
    /// </summary>
    public class ServiceViewModel : ProductViewModel
    {
    }
}
