/*
 * Backs the screen shown after a freebies booking succeeds. Its one command pops the navigation to
 * its root and closes the modal navigation service. Then, when no staff id is stored, it switches
 * the tabbed root to the settings tab and asks that tab's page model to reload member details. On
 * appearing, the page removes the freebies list, details and confirmation pages from the
 * navigation stacks, so going back cannot return into the finished booking flow.
 */
using System;
using System.Linq;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Page.Membership;
using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.Page.Settings;
using Xamarin.Forms;


namespace VisitorUserApp.PageModel.Membership
{
    public class SuccessFreebiesBookingPageModel : BasePageModel
    {
        #region Attributes
        /// <summary>
        /// Read only by the back-home command, to choose whether to switch to the settings tab.
        /// </summary>
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        #endregion

        #region PropertyBinding

        private ICommand _backHomePageCommand;
        public ICommand BackHomePageCommand
        {
            get { return _backHomePageCommand; }
            set
            {
                if (Equals(_backHomePageCommand, value))
                {
                    return;
                }
                _backHomePageCommand = value;
                RaisePropertyChanged("BackHomePageCommand");
            }
        }
        #endregion

        #region Constructor
        public SuccessFreebiesBookingPageModel(ISecurityTokenDataStore securityTokenDataStore)
        {
            _securityTokenDataStore = securityTokenDataStore;
            // The work is dispatched to the UI thread, where the page navigation below runs.
            BackHomePageCommand = new Command(() => Device.BeginInvokeOnMainThread(async () =>
            {
                // Pops this stack to its root without animation, then dismisses the modal
                // navigation service with animation.
                await CoreMethods.PopToRoot(false);
                await CoreMethods.PopModalNavigationService(true);
                // A blank or missing staff id takes the settings-tab path; otherwise the command
                // ends after the two pops.
                if (string.IsNullOrWhiteSpace(await _securityTokenDataStore.GetStaffIdAsync()))
                {
                    // Only acts when the app's main page is a FreshMvvm tabbed container; any
                    // other main page skips the tab switch.
                    if (Application.Current.MainPage is FreshMvvm.FreshTabbedNavigationContainer freshTabbedNavigation)
                    {
                        await freshTabbedNavigation?.SwitchSelectedRootPageModel<SettingsPageModel>();
                        // After the switch, member details are refreshed only if the selected tab
                        // is a NavigationPage currently showing a SettingsPage.
                        if (freshTabbedNavigation.CurrentPage is NavigationPage Tabpage && Tabpage.CurrentPage is SettingsPage settingsPage)
                        {
                            (settingsPage.BindingContext as SettingsPageModel).GetMemberDetailsCommand.Execute(null);
                        }
                    }
                }
            }));
        }
        #endregion
        /// <summary>
        /// Works on two navigation objects: the one of the first page in the current stack and the
        /// current page's own. For each of the three page types, at most one page is removed per
        /// stack, the first match.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Disable Back button function 
            var pageList = CurrentPage.Navigation.NavigationStack;
            var root = CurrentPage.Navigation;
            // Assumes the current navigation stack holds at least one page.
            var firstPage = pageList.FirstOrDefault().Navigation;


            if (firstPage.NavigationStack.Any(x => x is FreebiesListPage))
            {
                firstPage.RemovePage(firstPage.NavigationStack.FirstOrDefault(x => x is FreebiesListPage));
            }
            if (firstPage.NavigationStack.Any(x => x is FreebiesDetailsPage))
            {
                firstPage.RemovePage(firstPage.NavigationStack.FirstOrDefault(x => x is FreebiesDetailsPage));
            }
            if (firstPage.NavigationStack.Any(x => x is FreebiesBookingConfirmationPage))
            {
                firstPage.RemovePage(firstPage.NavigationStack.FirstOrDefault(x => x is FreebiesBookingConfirmationPage));
            }

            // The same three removals, now applied through the current page's navigation to the
            // stack read at the start.
            if (pageList.Any(x => x is FreebiesListPage))
            {
                root.RemovePage(pageList.FirstOrDefault(x => x is FreebiesListPage));
            }

            if (pageList.Any(x => x is FreebiesDetailsPage))
            {
                root.RemovePage(pageList.FirstOrDefault(x => x is FreebiesDetailsPage));
            }
            if (pageList.Any(x => x is FreebiesBookingConfirmationPage))
            {
                root.RemovePage(pageList.FirstOrDefault(x => x is FreebiesBookingConfirmationPage));
            }
        }
    }
}
