using Xamarin.Forms;

namespace VisitorUserApp.Page.RetailAdmin
{
    // The template loaders that InitializeComponent (part 2) names; each builds one view from the
    // template written in another part.
    public partial class AppointmentManagerPage
    {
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
