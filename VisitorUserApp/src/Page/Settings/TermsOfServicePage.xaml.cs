/*
 * Shows the terms-of-use text in lblContent, reading it each time the page appears from a nested
 * merged resource dictionary of the application.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsOfServicePage : ContentPage
    {
        public TermsOfServicePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Takes the first merged dictionary that has its own merged dictionaries, then the
            // first of those nested ones.
            var resource = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.MergedDictionaries.FirstOrDefault() != null).MergedDictionaries.FirstOrDefault();
            // Fails if the key is missing or its value is not a string.
            lblContent.Text = (string)resource["TermOfUse"];
        }
    }
}
