using Xamarin.Forms;

namespace VisitorUserApp.Page.RetailAdmin
{
    // The template loaders that InitializeComponent (AppointmentManagerPage.Layout.cs) names; each builds one view from the
    // template written in another part.
    public partial class AppointmentManagerPage
    {
        // App.xaml merges the theme inside a merged dictionary: the resource indexer looks only one
        // level down, TryGetValue looks through every level.
        private static object FindAppResource(string key)
        {
            Application.Current.Resources.TryGetValue(key, out var value);
            return value;
        }

        private sealed class RequestGroupHeaderTemplate
        {
            internal object[] parentValues;
            internal AppointmentManagerPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateDisplayDateTemplate().CreateContent();
            }
        }

        private sealed class ApprovedGroupHeaderTemplate
        {
            internal object[] parentValues;
            internal AppointmentManagerPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateDisplayDateTemplate().CreateContent();
            }
        }

        private sealed class RequestItemTemplate
        {
            internal object[] parentValues;
            internal AppointmentManagerPage root;

            internal object LoadDataTemplate()
            {
                return root.LoadDataTemplate();
            }
        }

        private sealed class ApprovedItemTemplate
        {
            internal object[] parentValues;
            internal AppointmentManagerPage root;

            internal object LoadDataTemplate()
            {
                return CreateAppointmentView();
            }
        }
    }
}
