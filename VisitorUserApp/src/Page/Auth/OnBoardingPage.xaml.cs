/*
 * Code-behind for a compiled-XAML content page whose constructor only loads the layout declared in
 * its markup.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingPage : ContentPage
    {
        public OnBoardingPage()
        {
            // Must run first, since fields named in the XAML stay null until this call.
            InitializeComponent();
        }
    }
}
