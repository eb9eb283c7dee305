using System.Linq;
using FormsHost;
using Xamarin.Forms;

namespace VisitorUserApp.Host
{
    /// <summary>
    /// The host's part of the start, as the Android head's MainActivity does it: the platform,
    /// the bootstrap, the app and the start of its lifecycle.
    /// </summary>
    public static class Start
    {
        public static App Run()
        {
            FormsPlatform.Install();
            var app = new App(new HostBootstrap());
            FormsPlatform.LoadApplication(app);
            return app;
        }

        /// <summary>
        /// The page shown: the root page's type, its tabs and current tab, and the page on screen.
        /// </summary>
        public static string Describe(Xamarin.Forms.Page root)
        {
            var text = $"root: {root?.GetType().Name}";
            if (root is TabbedPage tabs)
            {
                text += $"; tabs: {string.Join(", ", tabs.Children.Select(c => c.Title))}; current tab: {tabs.CurrentPage?.Title}";
            }
            var shown = FormsPlatform.ShownPage;
            return text + $"; page: {shown?.GetType().Name} \"{shown?.Title}\"";
        }
    }
}
