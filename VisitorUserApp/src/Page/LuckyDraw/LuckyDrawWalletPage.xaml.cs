/*
 * Xamarin.Forms page with no logic of its own; its XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.LuckyDraw
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LuckyDrawWalletPage : ContentPage
    {
        public LuckyDrawWalletPage()
        {
            // Builds the controls declared in the paired XAML.
            InitializeComponent();
        }
    }
}
