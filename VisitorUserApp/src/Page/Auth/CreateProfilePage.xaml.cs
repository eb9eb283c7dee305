/*
 * Code-behind for a profile-creation page. It copies XAML-named controls into public fields,
 * writes the date picker's value into the bound page model's User when the picker loses focus,
 * upper-cases Material text field input, and opens the picker on a tap.
 */
using System;
using VisitorUserApp.PageModel.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateProfilePage : ContentPage
    {
        public Image _capturedProfileImage;
        public Image _capturedDocumentCard;
        public StackLayout _ppLayout;
        public StackLayout _dcLayout;
        public Image _nameWarn;
        public Image _dcWarn;
        public Image _profileImageWarn;


        public CreateProfilePage()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, because dpDOB exists only once the XAML has
            // loaded.
            dpDOB.Unfocused += DpDOB_Unfocused;
          

            _capturedProfileImage = capturedProfilePic;
            _ppLayout = ppLayout;
            _nameWarn = nameWarn;
            _dcWarn = dcWarn;
            _profileImageWarn = profileImageWarn;
        }

       

        private void DpDOB_Unfocused(object sender, FocusEventArgs e)
        {
            var _context = BindingContext as CreateProfilePageModel;
            // Only dates before today are stored. Today or a future date leaves the previous DOB
            // unchanged.
            if (dpDOB.Date < DateTime.Now.Date)
            {
                _context.User.DOB = dpDOB.Date;
            }
        }

        private void MaterialTextField_Focused(object sender, FocusEventArgs e)
        {
           
        }

        private void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
        
        }

        private void MaterialTextField_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void MaterialTextField_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (sender is XF.Material.Forms.UI.MaterialTextField _entry && !string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                // Empty or whitespace-only text is left as typed. For example, "ab1" becomes
                // "AB1".
                _entry.Text = e.NewTextValue.ToUpper();
            }
        }

        

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens it, so tapping the label area acts like tapping the
            // picker.
            if (!dpDOB.IsFocused)
                dpDOB.Focus();
        }
    }
}
