/*
 * Base page model for FreshMvvm screens. It holds bindable Title, PressEnabled and BackCommand
 * properties whose setters raise change notifications only when the value changes. It binds a tab
 * badge when the current page is a TabbedPage, and pops back to the parent page, reporting any
 * failure to App Center.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Microsoft.AppCenter.Crashes;
using Plugin.Badge.Abstractions;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel
{
    public class BasePageModel : FreshBasePageModel
    {
        public BasePageModel()
        {
            // The async lambda awaits NavigateBackToParentAsync, which catches its own exceptions.
            BackCommand = new Command(async () => await NavigateBackToParentAsync());
        }

        string title;

        public string Title
        {
            get => title;
            set
            {
                // Ordinal comparison skips the notification when the text is unchanged, including
                // when both values are null.
                if (string.Equals(title, value, StringComparison.Ordinal)) return;
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        bool pressEnabled = true;

        public bool PressEnabled
        {
            get => pressEnabled;
            set
            {
                if (pressEnabled == value) return;
                pressEnabled = value;
                RaisePropertyChanged(nameof(PressEnabled));
            }
        }

        ICommand backCommand;

        public ICommand BackCommand
        {
            get => backCommand;
            set
            {
                if (Equals(backCommand, value)) return;
                backCommand = value;
                RaisePropertyChanged(nameof(BackCommand));
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            if (CurrentPage is TabbedPage)
            {
                var page = CurrentPage as TabbedPage;
                // The binding path is a string resolved against the page's binding context, so
                // renaming NotificationCount there silently breaks the badge.
                page.SetBinding(TabBadge.BadgeTextProperty, new Binding("NotificationCount"));
            }

        }

        protected async Task NavigateBackToParentAsync()
        {
            try
            {
                 // Pops the page non-modally, with animation.
                 await CoreMethods.PopPageModel(false, true);
            }
            catch (Exception ex)
            {
                // App.Init runs before the error is reported to App Center.
                App.Init();
                Crashes.TrackError(ex);
            }
        }

        public void GoToMainPageAsync()
        {
            App.GoToMainPage();
        }
    }
}
