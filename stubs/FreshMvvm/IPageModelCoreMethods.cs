// Stands in for FreshMvvm's IPageModelCoreMethods: the navigation methods a page model calls through CoreMethods.
using System.Threading.Tasks;

namespace FreshMvvm
{
    /// <summary>
    /// FreshMvvm's interface has more members, such as DisplayAlert. This stub declares only these
    /// navigation methods.
    /// </summary>
    public interface IPageModelCoreMethods
    {
        Task PushPageModel<T>(object data, bool modal = false, bool animate = true) where T : FreshBasePageModel;

        Task PushPageModel<T>(bool animate = true) where T : FreshBasePageModel;

        Task PushPageModelWithNewNavigation<T>(object data = null, bool animate = true) where T : FreshBasePageModel;

        Task<bool> PopPageModel(bool modal = false, bool animate = true);

        Task<bool> PopPageModel(object data, bool modal = false, bool animate = true);

        Task PopToRoot(bool animate);

        Task PopModalNavigationService(bool animate = true);

        Task<FreshBasePageModel> SwitchSelectedTab<T>() where T : FreshBasePageModel;
    }
}
