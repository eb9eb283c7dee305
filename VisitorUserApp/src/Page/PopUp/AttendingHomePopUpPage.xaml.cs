/*
 * A popup page with no behaviour of its own; its constructor only loads the XAML-defined layout.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendingHomePopUpPage : PopupPage
    {
        public AttendingHomePopUpPage()
        {
            InitializeComponent();
            
        }
       
    }
}
