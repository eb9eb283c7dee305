/*
 * Code-behind for a password change screen with three password fields (current, new, confirm).
 * Focusing a field turns its border blue and hides its warning image, and leaving it turns the
 * border grey. Each eye button flips its field between plain and masked input and swaps the icon.
 * Three booleans hold the per-field visibility state, and three public fields hold the warning
 * images for outside code.
 */
namespace VisitorUserApp.Page.Auth {
    using System;
    using Xamarin.Forms;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// True records that this field was last set to plain text; each tap of its eye button
        /// flips it.
        /// </summary>
        private bool OldPasswordIsShow;
        
        private bool NewPasswordIsShow;
        
        private bool ConNewPasswordIsShow;
        
        public global::Xamarin.Forms.Image _oldPasswordWarn;
        
        public global::Xamarin.Forms.Image _newPasswordWarn;
        
        public global::Xamarin.Forms.Image _conNewPasswordWarn;
        
        public ChangePasswordPage() {
            this.InitializeComponent();
            
            // Starting at true means the first tap on each eye button takes the masking branch.
            OldPasswordIsShow = true;
            NewPasswordIsShow = true;
            ConNewPasswordIsShow = true;

            // These elements are assigned inside InitializeComponent, so the copies must come
            // after that call or they would be null.
            _oldPasswordWarn = OldPasswordWarn;
            _newPasswordWarn = NewPasswordWarn;
            _conNewPasswordWarn = ConfirmNewPasswordWarn;
        }

        void MaterialTextField_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // The field is chosen by its placeholder text, so changing a placeholder in XAML
            // changes the routing. Any text other than the two literals falls to default and is
            // treated as the confirm field. A sender that is not a MaterialTextField makes the
            // cast null and throws here.
            switch ((sender as XF.Material.Forms.UI.MaterialTextField).Placeholder)
            {
                case "Current Password":
                    OldPasswordBorder.Color = Color.FromHex("#395AFF");
                    // Re-entering the field clears its earlier warning.
                    this.OldPasswordWarn.IsVisible = false;
                    break;

                case "New Password":
                    NewPasswordBorder.Color = Color.FromHex("#395AFF");
                    this.NewPasswordWarn.IsVisible = false;
                    break;

                default:
                    ConNewPasswordBorder.Color = Color.FromHex("#395AFF");
                    this.ConfirmNewPasswordWarn.IsVisible = false;
                    break;
            }
        }

        void MaterialTextField_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // Leaving a field only resets the border and never shows the warning again.
            switch ((sender as XF.Material.Forms.UI.MaterialTextField).Placeholder)
            {
                case "Current Password":
                    OldPasswordBorder.Color = Color.FromHex("#CCCCCC");
                    break;

                case "New Password":
                    NewPasswordBorder.Color = Color.FromHex("#CCCCCC");
                    break;

                default:
                    ConNewPasswordBorder.Color = Color.FromHex("#CCCCCC");
                    break;
            }
        }

        /// <summary>
        /// Example: state true sets Password input, shows ic_show_black and stores false. The next
        /// tap sets Default input, shows ic_hide_black and stores true.
        /// </summary>
        void ShowOldPassword(object sender, System.EventArgs e)
        {
            if (!this.OldPasswordIsShow)
            {
                this.OldPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Default;
                this.OldPasswordIcon.Source = ImageSource.FromFile("ic_hide_black.png");

                this.OldPasswordIsShow = true;
            }
            else
            {
                this.OldPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Password;
                this.OldPasswordIcon.Source = ImageSource.FromFile("ic_show_black.png");

                this.OldPasswordIsShow = false;
            }
        }

        /// <summary>
        /// Same toggle as ShowOldPassword, applied to the new password field.
        /// </summary>
        void ShowNewPassword(object sender, System.EventArgs e)
        {
            if (!this.NewPasswordIsShow)
            {
                this.NewPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Default;
                this.NewPasswordIcon.Source = ImageSource.FromFile("ic_hide_black.png");

                this.NewPasswordIsShow = true;
            }
            else
            {
                this.NewPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Password;
                this.NewPasswordIcon.Source = ImageSource.FromFile("ic_show_black.png");

                this.NewPasswordIsShow = false;
            }
        }

        /// <summary>
        /// Same toggle for the confirm field, whose icon is named ConfirmNewPasswordIcon.
        /// </summary>
        void ShowConNewPassword(object sender, System.EventArgs e)
        {
            if (!this.ConNewPasswordIsShow)
            {
                this.ConNewPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Default;
                this.ConfirmNewPasswordIcon.Source = ImageSource.FromFile("ic_hide_black.png");

                this.ConNewPasswordIsShow = true;
            }
            else
            {
                this.ConNewPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Password;
                this.ConfirmNewPasswordIcon.Source = ImageSource.FromFile("ic_show_black.png");

                this.ConNewPasswordIsShow = false;
            }
        }
    }
}
