/*
 * Shows the privacy policy text on a page, reading it from a nested merged resource dictionary of
 * the running application each time the page appears.
 */
using System.Linq;

namespace VisitorUserApp.Page.Settings {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyPage : global::Xamarin.Forms.ContentPage {
        
        public PrivacyPolicyPage() {
            this.InitializeComponent();
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            // Picks the first top-level merged dictionary that has children of its own, then that
            // dictionary's first child; if no dictionary qualifies, FirstOrDefault yields null and
            // the chained access throws.
            Xamarin.Forms.ResourceDictionary dict = Xamarin.Forms.Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.MergedDictionaries.FirstOrDefault() != null).MergedDictionaries.FirstOrDefault();
            this.lblContent.Text = (string)dict["PrivacyPolicy"];
        }
    }
}
