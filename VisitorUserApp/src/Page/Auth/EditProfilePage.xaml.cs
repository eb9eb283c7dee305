/*
 * Restyles the profile-editing page's Material text fields as they gain and lose focus. Focusing a
 * field turns its enclosing PancakeView blue-bordered and white and hides the matching warning
 * label. Leaving a field only reverts it to the grey idle look when it is empty.
 */
using VisitorUserApp.ViewModel.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : ContentPage
    {
        bool PasswordIsShow;
        public Xamarin.Forms.Image _profileImage;

        public EditProfilePage()

        {
            InitializeComponent();
            PasswordIsShow = true;
            // Must follow InitializeComponent, because the XAML-named ProfileImage element exists
            // only after the markup loads.
            _profileImage = ProfileImage;
        }


        void MaterialTextField_Focused(object sender, FocusEventArgs e)
        {
            if (sender is XF.Material.Forms.UI.MaterialTextField)
            {
                var entry = sender as XF.Material.Forms.UI.MaterialTextField;

                // The border is restyled only when the field sits directly inside a PancakeView;
                // otherwise only the field's own background changes.
                var parent = entry.Parent as Xamarin.Forms.PancakeView.PancakeView;

                if (parent != null)
                {
                    parent.Border.Color = Color.FromHex("#2680EB");
                    parent.BackgroundColor = Color.FromHex("#FFFFFF");
                }

                var placeholder = entry.Placeholder;
                // The warning is chosen by placeholder text, so renaming a placeholder in XAML
                // changes which label hides; any other field hides phoneWarn.
                switch (placeholder)
                {
                    case "Full Name":
                        fullNameWarn.IsVisible = false;
                        break;
                    case "MyKad/Passport":
                        icWarn.IsVisible = false;
                        break;
                    default:
                        phoneWarn.IsVisible = false;
                        break;
                }

                entry.BackgroundColor = Color.FromHex("#FFFFFF");
            }
        }

        void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
            if (sender is XF.Material.Forms.UI.MaterialTextField)
            {
                var entry = sender as XF.Material.Forms.UI.MaterialTextField;

                // Fields holding text keep their focused white styling.
                if (!string.IsNullOrEmpty(entry.Text))
                    return;

                var parent = entry.Parent as Xamarin.Forms.PancakeView.PancakeView;

                if (parent != null)
                {
                    parent.Border.Color = Color.FromHex("#CCCCCC");
                    parent.BackgroundColor = Color.FromHex("#EDF1F4");
                }

                entry.BackgroundColor = Color.FromHex("#EDF1F4");
            }
        }
		
	}
}
