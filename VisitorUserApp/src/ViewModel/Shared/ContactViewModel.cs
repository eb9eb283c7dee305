namespace VisitorUserApp.ViewModel.Shared
{
    /// <summary>
    /// A way to reach a seller: Display is shown, Url is opened on tap.
    /// </summary>
    public class ContactViewModel
    {
        public ContactType ContactType { get; set; }
        public string Display { get; set; }
        public string Url { get; set; }
    }
}
