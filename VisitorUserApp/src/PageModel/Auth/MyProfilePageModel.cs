/*
 * Shows the signed-in user's profile and routes to the edit, settings and logout flows. On the
 * first appearance GetDetailsCommand asks the user service for the user's info and turns it into
 * User. Later, a "RefreshProfile" message from UserService runs the same fetch again. The edit,
 * settings and logout handlers share the inherited PressEnabled flag: each clears it before its
 * await and sets it back afterwards. The edit and settings pages receive the current User as their
 * init data.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using FreshMvvm;
using Xamarin.Forms;

using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.Services.Auth;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions;
using FFImageLoading.Forms;
using Acr.UserDialogs;
using Xamarin.Essentials;

using VisitorUserApp.DTO.Auth;

using VisitorUserApp.ViewModel;
using VisitorUserApp.ViewModel.Auth;

namespace VisitorUserApp.PageModel.Auth
{
    /// <summary>
    /// Page model for the profile screen. It loads the user's details and offers edit, settings and
    /// logout.
    /// </summary>
    public class MyProfilePageModel : BasePageModel
    {
        /// <summary>
        /// The four command properties share one pattern: the setter returns early when given the
        /// same instance, so PropertyChanged fires only on a real change.
        /// </summary>
        private ICommand editProfileCommand;
        public ICommand EditProfileCommand
        {
            get
            {
                return editProfileCommand;
            }
            set
            {
                if (object.Equals(editProfileCommand, value))
                    return;

                editProfileCommand = value;
                RaisePropertyChanged(() => EditProfileCommand);
            }
        }

        private ICommand getDetailsCommand;
        public ICommand GetDetailsCommand
        {
            get
            {
                return getDetailsCommand;
            }
            set
            {
                if (object.Equals(getDetailsCommand, value))
                    return;
                getDetailsCommand = value;
                RaisePropertyChanged(() => GetDetailsCommand);
            }
        }

        private ICommand goSettingsPageCommand;
        public ICommand GoSettingsPageCommand
        {
            get
            {
                return goSettingsPageCommand;
            }
            set
            {
                if (object.Equals(goSettingsPageCommand, value))
                    return;

                goSettingsPageCommand = value;
                RaisePropertyChanged(() => GoSettingsPageCommand);
            }
        }

        private ICommand logOutCommand;
        public ICommand LogOutCommand
        {
            get
            {
                return logOutCommand;
            }
            set
            {
                if (object.Equals(logOutCommand, value))
                    return;

                logOutCommand = value;
                RaisePropertyChanged(() => LogOutCommand);
            }
        }

        /// <summary>
        /// _appConfig supplies ApiBaseUrl, which GetDetailsAsync uses to build the profile image
        /// URL. _pushNotificationService is used only when the user logs out.
        /// </summary>
        private readonly IUserService _userService;
        private readonly IAppConfig _appConfig;
        private readonly IPushNotificationService _pushNotificationService;

        /// <summary>
        /// Stays null until the first fetch returns a model. ViewIsAppearing uses that null to
        /// decide whether to fetch. The edit and settings pages receive this value as it stands at
        /// the moment of the tap.
        /// </summary>
        private UserViewModel user;
        public UserViewModel User
        {
            get
            {
                return user;
            }
            set
            {
                if (object.Equals(user, value))
                    return;

                user = value;
                RaisePropertyChanged(() => User);
            }
        }

        public MyProfilePageModel(IUserService userService, IAppConfig appConfig, IPushNotificationService pushNotificationService) : base()
        {
            _appConfig = appConfig;
            _userService = userService;
            _pushNotificationService = pushNotificationService;

            // Each command wraps its handler in an async lambda, so Execute returns as soon as the
            // handler reaches its first await.
            EditProfileCommand = new Command(async () => await EditProfileAsync());
            GetDetailsCommand = new Command(async () => await GetDetailsAsync());
            GoSettingsPageCommand = new Command(async () => await GoSettingsPageAsync());
            LogOutCommand = new Command(async () => await LogOutAsync());
            // A "RefreshProfile" message sent by UserService reloads the details while a loading
            // dialog is shown.
            MessagingCenter.Subscribe<UserService>(this, "RefreshProfile", s =>
            {
                // GetDetailsCommand.Execute returns once the fetch reaches its first await, so
                // this outer dialog is hidden almost at once. GetDetailsAsync shows its own
                // loading dialog for the rest of the fetch.
                using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
                {
                    GetDetailsCommand.Execute(null);
                    UserDialogs.Instance.HideLoading();
                }
            }, null);
        }

        /// <summary>
        /// This unsubscribe uses MyProfilePageModel as the sender type, while the subscription
        /// above used UserService. A finalizer also runs only once the object is collected.
        /// </summary>
        ~MyProfilePageModel()
        {
            MessagingCenter.Unsubscribe<MyProfilePageModel>(this, "RefreshProfile");
        }

        /// <summary>
        /// PressEnabled is set back whether the user confirms or cancels, so the button works again
        /// after a "No".
        /// </summary>
        private async Task LogOutAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // Logout happens only after the user confirms. Utils.Logout runs before the
                // push-notification unsubscribe.
                if (await CurrentPage.DisplayAlert("", "Do you want to log out?", "Yes", "No"))
                {
                    Utils.Logout();
                    _pushNotificationService.Unsubcribe();
                }
                PressEnabled = true;
            }
        }
        protected override void ViewIsAppearing(object sender, System.EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Details are fetched only on the first appearance, while User is still null. Later
            // updates arrive through the "RefreshProfile" message.
            if (User == null)
            {
                GetDetailsCommand.Execute(null);
            }
        }

        /// <summary>
        /// Passes User as init data. If no fetch has produced a model yet, that value is null.
        /// </summary>
        private async Task GoSettingsPageAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await CoreMethods.PushPageModelWithNewNavigation<SettingsPageModel>(User);
                PressEnabled = true;
            }
        }

        /// <summary>
        /// GetDetailsAsync does not check PressEnabled, so the appearance hook and the refresh
        /// message can both start it.
        /// </summary>
        private async Task GetDetailsAsync()
        {
            var apiBaseUrl = _appConfig.ApiBaseUrl;
            var profileImageFolder = "MyProfileImages/";
            // The parts are joined with no separator added. For example, an ApiBaseUrl of "X/" and
            // an image name of "p.png" give "X/MyProfileImages/p.png".
            var fullPath = apiBaseUrl + profileImageFolder;
            using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
            {
                var model = await _userService.GetUserInfoAsync();
                // When the service returns null, the previous User is kept unchanged.
                if (model != null)
                {
                    
                        // Field names differ between the DTO and the view model: IcPassport
                        // becomes IdentityNumber and Phone becomes MobileNumber. A whole new
                        // UserViewModel replaces the old one, rather than the existing one being
                        // updated.
                        User = new UserViewModel
                        {
                            FirstName = model.FirstName,
                            LastName = model.LastName,
                            IdentityNumber = model.IcPassport,
                            MobileNumber = model.Phone,
                            ProfileImageUrl = fullPath + model.ProfileImageUrl,
                            Email = model.Email,
                        };

                }
                UserDialogs.Instance.HideLoading();
            }
            
        }

        private async Task EditProfileAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // User is passed to the edit page, which opens in a new navigation stack.
                await CoreMethods.PushPageModelWithNewNavigation<EditProfilePageModel>(User);
                PressEnabled = true;
            }
        }
    }
}
