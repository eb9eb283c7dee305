// Stands in for FreshMvvm's FreshNavigationContainer: a NavigationPage over a page-model page, registered in
// FreshIOC as the IFreshNavigationService of its name; its page models push and pop on its stack.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        public FreshNavigationContainer(Page page, string navigationPageName) : base(page)
        {
            if (page.BindingContext is FreshBasePageModel pageModel)
            {
                pageModel.CurrentNavigationServiceName = navigationPageName;
            }
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationPageName);
        }

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PushModalAsync(page, animate);
            }
            return Navigation.PushAsync(page, animate);
        }

        public Task PopPage(bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PopModalAsync(animate);
            }
            return Navigation.PopAsync(animate);
        }

        public Task PopToRoot(bool animate = true)
        {
            return Navigation.PopToRootAsync(animate);
        }

        public Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel
        {
            // A plain navigation has no tabs: it answers with its root page model when that is a T.
            return Task.FromResult(RootPage?.BindingContext as T as FreshBasePageModel);
        }
    }
}
