/*
 * Exposes the page's XAML-named spin-count label and wheel image as public fields that outside
 * code can reach.
 */
using FFImageLoading.Forms;
using VisitorUserApp.CustomControl;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.LuckyDraw
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LuckyDrawMainPage : ContentPage
    {
        public OutlineLabel _lblSpinLeft;
        public Image _imgWheel;

        public LuckyDrawMainPage()
        {
            InitializeComponent();

            // These must be copied after InitializeComponent, which creates the named controls;
            // before that call they would still be null.
            _lblSpinLeft = lblSpinLeft;
            _imgWheel = imgWheel;
        }
    }
}
