/*
 * Code-behind for a profile page that exposes its profile image and QR view as public fields,
 * copies the date picker's value into the bound page model when the picker loses focus, and opens
 * the picker when tapped.
 */
using System;
using VisitorUserApp.PageModel.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RetailMyProfilePage : ContentPage
    {
        public Image _profileImage;
        public ZXing.Net.Mobile.Forms.ZXingBarcodeImageView _qrCode;
        public RetailMyProfilePage()
        {
            InitializeComponent();

            _profileImage = ProfileImage;

            this.dpDOB.Unfocused += DpDOB_Unfocused;


            _qrCode = qrimage;

        }

        private void DpDOB_Unfocused(object sender, FocusEventArgs e)
        {

            // A date equal to today's is not written, so choosing today leaves Birthday unchanged;
            // BindingContext must be a RetailMyProfilePageModel here.
            if(dpDOB.Date != DateTime.Now.Date)
            {
                (BindingContext as RetailMyProfilePageModel).Birthday = dpDOB.Date;
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Focus is requested only when the picker is not already focused.
            if (!this.dpDOB.IsFocused)
            {
                this.dpDOB.Focus();
            }
        }
    }
}
