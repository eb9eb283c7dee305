/*
 * Code-behind for a registration screen that toggles masking on the password and confirmation
 * fields and checks the entered email whenever a wired text field loses focus. The email check
 * reads the page model from BindingContext at run time and does nothing unless it is a
 * RegisterPageModel. It validates the format locally, then asks the resolved user service. If the
 * email is already registered, it navigates to RegisteredAppPageModel and clears the email.
 */
using FreshMvvm;
using System;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.Resources.Language;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        /// <summary>
        /// True while the password field shows plain text; it starts false to match the masked
        /// input type.
        /// </summary>
        private bool PasswordIsShow;
        private bool ConPasswordIsShow;
        public Image _emailWarn;
        public Image _passwordWarn;
        public Image _conPasswordWarn;
        public Image _phoneNoWarn;
        public RegisterPage()
        {
            InitializeComponent();
            Utils.SetNavBarThemeColor();

            PasswordIsShow = false;
            ConPasswordIsShow = false;
            // These copies must come after InitializeComponent, because the named XAML elements
            // are only assigned there.
            _emailWarn = EmailWarn;
            _passwordWarn = PasswordWarn;
            _conPasswordWarn = ConfirmPasswordWarn;
            _phoneNoWarn = PhoneWarn;
        }

        private void MaterialTextField_Focused(object sender, FocusEventArgs e)
        {

        }

        /// <summary>
        /// Every field wired to this handler triggers the email check, whichever field lost focus.
        /// </summary>
        private void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
            EmailUnfocus();
        }

        /// <summary>
        /// Each tap flips between plain and masked input and swaps the two icons, so exactly one
        /// icon is visible at a time.
        /// </summary>
        private void ShowPassword(object sender, EventArgs e)
        {
            if (PasswordIsShow == false)
            {
                Password.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Default;
                PasswordIcon.IsVisible = false;
                PasswordHideIcon.IsVisible = true;
                PasswordIsShow = true;
            }
            else if (PasswordIsShow == true)
            {
                Password.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Password;
                PasswordIcon.IsVisible = true;
                PasswordHideIcon.IsVisible = false;
                PasswordIsShow = false;
            }
        }
        /// <summary>
        /// Same toggle as ShowPassword, for the confirmation field, with its own flag.
        /// </summary>
        private void ShowConPassword(object sender, EventArgs e)
        {
            if (ConPasswordIsShow == false)
            {
                ConPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Default;
                ConfirmPasswordIcon.IsVisible = false;
                ConPasswordHideIcon.IsVisible = true;
                ConPasswordIsShow = true;
            }
            else if (ConPasswordIsShow == true)
            {
                ConPassword.InputType = XF.Material.Forms.UI.MaterialTextFieldInputType.Password;
                ConfirmPasswordIcon.IsVisible = true;
                ConPasswordHideIcon.IsVisible = false;
                ConPasswordIsShow = false;
            }
        }


        /// <summary>
        /// Fire-and-forget: the unfocus handler calls this without awaiting it.
        /// </summary>
        async void EmailUnfocus()
        {
            var _model = base.BindingContext;
            
            if (_model is RegisterPageModel _vm)
            {


                // A null or empty email skips every check, so leaving the field blank shows no
                // alert.
                if (!string.IsNullOrEmpty(_vm.User.Email))
                {

                   // Format is checked before the service call, so malformed input never reaches
                   // the service.
                   if(!_vm.CheckEmailFormat())
                    {
                        await this.DisplayAlert(AppResources.Alert, "Invalid email format", AppResources.OK);
                       return;
                    }

                    var userSer = FreshIOC.Container.Resolve<IUserService>();
                    var emailValidDto = await userSer.CheckIsEmailValid(_vm.User.Email);
                    // A null result ends the check silently, with no alert.
                    if (emailValidDto == null)
                        return;
                    if (!emailValidDto.IsNewEmail)
                    {
                        // The service result is passed as navigation data, pushed non-modally with
                        // animation; the email is then cleared so the check does not repeat.
                        await _vm.CoreMethods.PushPageModel<RegisteredAppPageModel>(emailValidDto, false, true);
                        _vm.User.Email = "";
                        return;
                    }

                }



            }
        }


    }
}
