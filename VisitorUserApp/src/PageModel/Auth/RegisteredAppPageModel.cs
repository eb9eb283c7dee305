/*
 * Shows the apps an email address is already registered with and offers to sign in with it. Init
 * receives a UsernameEmailValidDTO and copies its email and app list into bindable properties.
 * LoginCommand then pushes LoginPageModel with that email as its init data. LoginPageModel's Init
 * uses that string to fill in its own Email field.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using FreshMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Auth;

using VisitorUserApp.Page.Auth;

using VisitorUserApp.PageModel;

using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Booking;

using VisitorUserApp.ViewModel;
using VisitorUserApp.ViewModel.Auth;
using VisitorUserApp.ViewModel.Booking;

namespace VisitorUserApp.PageModel.Auth
{
    public class RegisteredAppPageModel : BasePageModel
    {
        private ICommand loginCommand;
        public ICommand LoginCommand
        {
            get
            {
                return loginCommand;
            }
            set
            {
                if (object.Equals(loginCommand, value))
                    return;
                
                loginCommand = value;
                RaisePropertyChanged(() => LoginCommand);
            }
        }

        private string email;
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                if (string.Equals(email, value, System.StringComparison.Ordinal))
                    return;
                
                email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        /// <summary>
        /// Starts as an empty collection, so a bound list has a source before Init runs.
        /// </summary>
        private ObservableCollection<AppInfoDTO> appInfoList = new ObservableCollection<AppInfoDTO>();
        public ObservableCollection<AppInfoDTO> AppInfoList
        {
            get
            {
                return appInfoList;
            }
            set
            {
                if (object.Equals(AppInfoList, value))
                    return;
                
                appInfoList = value;
                RaisePropertyChanged(() => AppInfoList);
            }
        }

        public RegisteredAppPageModel() : base()
        {
            // The lambda reads Email each time it executes, so it pushes whatever value Init or
            // the binding has set, not the value at construction.
            LoginCommand = new Command(async () => await CoreMethods.PushPageModel<LoginPageModel>(Email, false, true));
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Any other kind of init data leaves the email empty and the app list empty.
            if (initData is UsernameEmailValidDTO model)
            {
                Email = model.Email;
                // Copies into a new collection, so later changes to the DTO's list are not
                // reflected. A null AppInfoList makes the ObservableCollection constructor throw
                // ArgumentNullException.
                AppInfoList = new ObservableCollection<AppInfoDTO>(model.AppInfoList);
            }
        }
    }
}
