/*
 * Code-behind for a login page that styles its email and password fields. On focus, the focused
 * field's border turns blue and its warning icon is hidden; on unfocus, the border goes back to
 * grey. A tap handler switches the password field between plain and masked text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VisitorUserApp.Effects;
using XF.Material.Forms.UI;

namespace VisitorUserApp.Page.Auth {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {

        /// <summary>
        /// Set to true in the constructor, so the first ShowPassword call switches the field to
        /// masked input.
        /// </summary>
        bool PasswordIsShow;
        public Image _emailWarn, _passwordWarn,_fingerPrint;
        public LoginPage()
        {
            InitializeComponent();
            Utils.SetNavBarThemeColor();
            PasswordIsShow = true;
            _emailWarn = EmailWarn;
            _passwordWarn = PasswordWarn;
        }

        private void MaterialTextField_Focused(object sender, FocusEventArgs e)
        {
            // The field is identified by its Placeholder text, so renaming a placeholder in XAML
            // stops these branches matching; a sender that is not a MaterialTextField makes the
            // cast null and throws here.
            string placeHolder = (sender as MaterialTextField).Placeholder;

            if(placeHolder == "Email")
            {
                EmailBorder.Color = Color.FromHex("#395AFF");
                EmailWarn.IsVisible = false;
            }
            else if (placeHolder == "Password")
            {
                PasswordBorder.Color = Color.FromHex("#395AFF");
                PasswordWarn.IsVisible = false;
            }
        }
        private void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
            // Unfocus only restores the border colour; a warning icon hidden on focus stays hidden
            // here.
            string placeHolder = (sender as MaterialTextField).Placeholder;
            if (placeHolder == "Email")
            {
                EmailBorder.Color = Color.FromHex("#CCCCCC");       
            }
            else if (placeHolder == "Password")
            {
                PasswordBorder.Color = Color.FromHex("#CCCCCC");
            }
        }
        /// <summary>
        /// Each call flips the input type, swaps which of the two icons is visible and inverts
        /// PasswordIsShow.
        /// </summary>
        void ShowPassword(object Sender, EventArgs e)
        {
            if (!PasswordIsShow)
            {
                Password.InputType = MaterialTextFieldInputType.Text;
                PasswordIcon.IsVisible = true;
                HidePasswordIcon.IsVisible = false;
                PasswordIsShow = true;
            }
            else
            {
                Password.InputType = MaterialTextFieldInputType.Password;
                PasswordIcon.IsVisible = false;
                HidePasswordIcon.IsVisible = true;
                PasswordIsShow = false;
            }
        }
   }
}
