// Stands in for Rg.Plugins.Popup's PopPopupAsync navigation extension, here in the namespace that the app's
// ClientProfilePopupPage imports (it calls it without importing Rg.Plugins.Popup.Extensions).
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigationExtension
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
