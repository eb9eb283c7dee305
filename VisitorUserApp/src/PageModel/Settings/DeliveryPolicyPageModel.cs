/*
 * Page model with no state or behavior beyond what BasePageModel provides.
 */
namespace VisitorUserApp.PageModel.Settings
{
    public class DeliveryPolicyPageModel : BasePageModel
    {
        public DeliveryPolicyPageModel()
        {
        }
    }
}
