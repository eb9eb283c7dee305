/*
 * Shows the lucky draw info text, read from a nested application resource dictionary each time the
 * page appears.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.LuckyDraw
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LuckyDrawInfoPage : ContentPage
    {
        public LuckyDrawInfoPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Takes the first nested dictionary of the first top-level merged dictionary that has
            // one; if no dictionary has a nested one, this throws.
            var Dictionary = Application.Current.Resources.MergedDictionaries.
                    FirstOrDefault(x => x.MergedDictionaries.FirstOrDefault() != null).MergedDictionaries.FirstOrDefault();
            // Throws if the key is missing or its value isn't a string.
            lblContent.Text = (string)Dictionary["LuckyDrawInfo"];
        }
    }
}
