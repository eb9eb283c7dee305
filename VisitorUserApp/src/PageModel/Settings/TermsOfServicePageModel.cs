/*
 * Adds no members or behaviour of its own to its base.
 */
namespace VisitorUserApp.PageModel.Settings
{
    public class TermsOfServicePageModel : BasePageModel
    {
        public TermsOfServicePageModel()
        {
        }
    }
}
