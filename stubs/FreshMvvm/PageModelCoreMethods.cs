// Stands in for FreshMvvm's PageModelCoreMethods: pushes and pops page models on the navigation container that
// the page model lives in (found in FreshIOC by its name), opens a page model in a new modal navigation, and
// hands data back to the previous page model's ReverseInit on a pop.
using System;
using System.Threading.Tasks;

namespace FreshMvvm
{
    public class PageModelCoreMethods : IPageModelCoreMethods
    {
        private readonly FreshBasePageModel _currentPageModel;

        internal PageModelCoreMethods(FreshBasePageModel pageModel)
        {
            _currentPageModel = pageModel;
        }

        private IFreshNavigationService NavigationService
        {
            get { return FreshIOC.Container.Resolve<IFreshNavigationService>(_currentPageModel.CurrentNavigationServiceName); }
        }

        public Task PushPageModel<T>(bool animate = true) where T : FreshBasePageModel
        {
            return PushPageModel<T>(null, false, animate);
        }

        public async Task PushPageModel<T>(object data, bool modal = false, bool animate = true) where T : FreshBasePageModel
        {
            var pageModel = (FreshBasePageModel)FreshIOC.Container.Resolve(typeof(T));
            pageModel.PreviousPageModel = _currentPageModel;
            pageModel.CurrentNavigationServiceName = _currentPageModel.CurrentNavigationServiceName;
            var page = FreshPageModelResolver.ResolvePageModel(data, pageModel);
            await NavigationService.PushPage(page, pageModel, modal, animate);
        }

        public async Task PushPageModelWithNewNavigation<T>(object data = null, bool animate = true) where T : FreshBasePageModel
        {
            var pageModel = (FreshBasePageModel)FreshIOC.Container.Resolve(typeof(T));
            pageModel.PreviousPageModel = _currentPageModel;
            pageModel.IsModalFirstChild = true;
            var page = FreshPageModelResolver.ResolvePageModel(data, pageModel);
            var navigationContainer = new FreshNavigationContainer(page, Guid.NewGuid().ToString());
            await NavigationService.PushPage(navigationContainer, pageModel, true, animate);
        }

        public async Task<bool> PopPageModel(bool modal = false, bool animate = true)
        {
            if (_currentPageModel.IsModalFirstChild)
            {
                await PopModalNavigationService(animate);
            }
            else
            {
                await NavigationService.PopPage(modal, animate);
            }
            return true;
        }

        public Task<bool> PopPageModel(object data, bool modal = false, bool animate = true)
        {
            _currentPageModel.PreviousPageModel?.ReverseInit(data);
            return PopPageModel(modal, animate);
        }

        public Task PopToRoot(bool animate)
        {
            return NavigationService.PopToRoot(animate);
        }

        public Task PopModalNavigationService(bool animate = true)
        {
            // The navigation this page model was opened in is the modal on top of the application.
            return NavigationService.PopPage(true, animate);
        }

        public Task<FreshBasePageModel> SwitchSelectedTab<T>() where T : FreshBasePageModel
        {
            return NavigationService.SwitchSelectedRootPageModel<T>();
        }
    }
}
