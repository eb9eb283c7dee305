/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML when constructed and reacts to
 * a Material text field losing focus.
 */
using VisitorUserApp.PageModel.RetailAdmin;
using XF.Material.Forms.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignStaffPage : ContentPage
    {
        public AssignStaffPage()
        {
            // Builds the controls declared in the page's XAML, so it must run before any of them
            // are used.
            InitializeComponent();
        }

        /// <summary>
        /// Acts only when the sender is a MaterialTextField and the page's binding context is an
        /// AssignStaffPageModel; any other sender or context is ignored.
        /// </summary>
        private void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
            if (sender is MaterialTextField f) {
                if (BindingContext is AssignStaffPageModel pm) {
                }
            }
        }
    }
}
