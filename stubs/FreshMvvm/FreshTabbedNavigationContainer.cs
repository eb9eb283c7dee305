// Stands in for FreshMvvm's FreshTabbedNavigationContainer: a TabbedPage whose tabs are NavigationPages over
// page-model pages, registered in FreshIOC as the IFreshNavigationService of its name; pushes and pops go to the
// selected tab's stack.
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public class FreshTabbedNavigationContainer : TabbedPage, IFreshNavigationService
    {
        public FreshTabbedNavigationContainer(string navigationServiceName)
        {
            NavigationServiceName = navigationServiceName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationServiceName);
        }

        public string NavigationServiceName { get; }

        public Page AddTab<T>(string title, string icon, object data = null) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            ((FreshBasePageModel)page.BindingContext).CurrentNavigationServiceName = NavigationServiceName;
            var navigationPage = new NavigationPage(page) { Title = title };
            if (icon != null)
            {
                navigationPage.IconImageSource = icon;
            }
            Children.Add(navigationPage);
            return navigationPage;
        }

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PushModalAsync(page, animate);
            }
            return CurrentPage.Navigation.PushAsync(page, animate);
        }

        public Task PopPage(bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PopModalAsync(animate);
            }
            return CurrentPage.Navigation.PopAsync(animate);
        }

        public Task PopToRoot(bool animate = true)
        {
            return CurrentPage.Navigation.PopToRootAsync(animate);
        }

        public Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel
        {
            var tab = Children.FirstOrDefault(c => c is NavigationPage n && n.RootPage?.BindingContext is T);
            if (tab == null)
            {
                return Task.FromResult<FreshBasePageModel>(null);
            }
            CurrentPage = tab;
            // This stub picks the first tab whose root model is a T and answers with that root
            // model. FreshMvvm matches the exact type and answers with the model of the page on
            // top of the chosen tab.
            return Task.FromResult((FreshBasePageModel)((NavigationPage)tab).RootPage.BindingContext);
        }
    }
}
