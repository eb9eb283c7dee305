
/*
 * Page model with no state or behaviour beyond BasePageModel.
 */
namespace VisitorUserApp.PageModel.Settings
{
    public class PrivacyPolicyPageModel : BasePageModel
    {
        public PrivacyPolicyPageModel()
        {
        }
    }
}
