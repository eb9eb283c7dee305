namespace VisitorUserApp.ViewModel.Notice
{
    /// <summary>
    /// An image of a notice; Url arrives relative and the app prefixes the photo domain.
    /// </summary>
    public class Media
    {
        public string Url { get; set; }
    }
}
