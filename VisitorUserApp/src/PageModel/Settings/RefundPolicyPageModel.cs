
/*
 * Page model with no state or behaviour beyond BasePageModel.
 */
namespace VisitorUserApp.PageModel.Settings
{
    public class RefundPolicyPageModel : BasePageModel
    {
        public RefundPolicyPageModel()
        {
        }
    }
}
