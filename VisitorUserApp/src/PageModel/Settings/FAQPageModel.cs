namespace VisitorUserApp.PageModel.Settings
{
    /// <summary>
    /// Has no state or logic; the page only offers the way back.
    /// </summary>
    public class FAQPageModel : BasePageModel
    {
    }
}
