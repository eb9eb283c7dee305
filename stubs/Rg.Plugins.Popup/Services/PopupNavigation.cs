// Stands in for Rg.Plugins.Popup's PopupNavigation: the stack of popups shown over the application's page. A
// pushed popup appears (OnAppearing, Appearing) before PushAsync returns; a popped one disappears.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The plugin's interface also has RemovePageAsync and push and pop events. This stub has only
    /// these members.
    /// </summary>
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();
    }

    internal class PopupStackNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_popupStack)
                {
                    return _popupStack.ToList();
                }
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_popupStack)
            {
                if (_popupStack.Contains(page))
                {
                    throw new InvalidOperationException("The popup is already shown");
                }
                _popupStack.Add(page);
            }
            Console.WriteLine("[popup] shown: " + page.GetType().Name);
            // The popup hangs from the application, for its resources, and is drawn, so it can show dialogs.
            page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            // The task is already complete and animate is ignored, since no animation runs. The
            // plugin's task ends after the popup's animation.
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_popupStack)
            {
                if (_popupStack.Count == 0)
                {
                    throw new InvalidOperationException("No popup is shown");
                }
                page = _popupStack[_popupStack.Count - 1];
                _popupStack.RemoveAt(_popupStack.Count - 1);
            }
            Remove(page);
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            List<PopupPage> pages;
            lock (_popupStack)
            {
                if (_popupStack.Count == 0)
                {
                    throw new InvalidOperationException("No popup is shown");
                }
                pages = _popupStack.ToList();
                _popupStack.Clear();
            }
            for (var i = pages.Count - 1; i >= 0; i--)
            {
                Remove(pages[i]);
            }
            return Task.CompletedTask;
        }

        private static void Remove(PopupPage page)
        {
            Console.WriteLine("[popup] closed: " + page.GetType().Name);
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}
