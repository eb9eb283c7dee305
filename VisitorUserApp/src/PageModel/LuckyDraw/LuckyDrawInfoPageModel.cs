/*
 * Declares a page model whose empty constructor adds nothing to BasePageModel.
 */
using VisitorUserApp.Abstractions;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.LuckyDraw
{
    public class LuckyDrawInfoPageModel : BasePageModel
    {
        public LuckyDrawInfoPageModel() 
        {

        }
    }
}
