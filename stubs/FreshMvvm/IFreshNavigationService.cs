// Stands in for FreshMvvm's IFreshNavigationService: a navigation container registered in FreshIOC under its
// name, through which a page model's navigation methods push and pop pages.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IFreshNavigationService
    {
        Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true);

        Task PopPage(bool modal = false, bool animate = true);

        Task PopToRoot(bool animate = true);

        Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel;
    }
}
