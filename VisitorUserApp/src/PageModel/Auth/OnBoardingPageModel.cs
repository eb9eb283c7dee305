/*
 * Drives the entry screen, which has three ways forward. Sign-up and login push RegisterPageModel
 * or LoginPageModel onto the current navigation stack. The guest path first loads the remote app
 * settings through the application service, then swaps to the guest page through
 * App.GoToGuestPage. All three handlers use the inherited PressEnabled flag: it is cleared before
 * the await and set back afterwards, so taps made while one is running are ignored.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using FreshMvvm;

using Acr.UserDialogs;
using Xamarin.Forms;

using VisitorUserApp.Page;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Application;

using VisitorUserApp.DTO.Auth;

using VisitorUserApp.ViewModel;
using VisitorUserApp.ViewModel.Auth;

namespace VisitorUserApp.PageModel.Auth
{
    /// <summary>
    /// Page model for the first screen. From here the user can sign up, log in or continue as a
    /// guest.
    /// </summary>
    public class OnBoardingPageModel : BasePageModel
    {
        /// <summary>
        /// Only the guest path uses this service.
        /// </summary>
        private readonly IApplicationService _applicationService;

        /// <summary>
        /// Each command setter skips notification when given the same instance.
        /// </summary>
        private ICommand goSignUpPageCommand;
        public ICommand GoSignUpPageCommand
        {
            get
            {
                return goSignUpPageCommand;
            }
            set
            {
                if (object.Equals(goSignUpPageCommand, value))
                    return;
                
                goSignUpPageCommand = value;
                RaisePropertyChanged(() => GoSignUpPageCommand);
            }
        }

        private ICommand goLoginPageCommand;
        public ICommand GoLoginPageCommand
        {
            get
            {
                return goLoginPageCommand;
            }
            set
            {
                if (object.Equals(goLoginPageCommand, value))
                    return;
                
                goLoginPageCommand = value;
                RaisePropertyChanged(() => GoLoginPageCommand);
            }
        } 

        private ICommand continueAsGuestCommand;
        public ICommand ContinueAsGuestCommand
        {
            get
            {
                return continueAsGuestCommand;
            }
            set
            {
                if (object.Equals(continueAsGuestCommand, value))
                    return;

                continueAsGuestCommand = value;
                RaisePropertyChanged(() => ContinueAsGuestCommand);
            }
        }

        /// <summary>
        /// The commands wrap their handlers in async lambdas, so Execute returns before navigation
        /// or loading finishes.
        /// </summary>
        public OnBoardingPageModel(IApplicationService applicationService) : base()
        {
            _applicationService = applicationService;
            GoSignUpPageCommand = new Command(async () => await GoSignUpPageAsync());
            GoLoginPageCommand = new Command(async () => await GoLoginPageAsync());
            ContinueAsGuestCommand = new Command(async () => await ContinueAsGuest());
        }

        private async Task ContinueAsGuest()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // The using block disposes the loading dialog, and HideLoading is also called
                // inside it once the guest page has been set.
                using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
                {
                    // Remote settings are loaded before switching to the guest page, so the guest
                    // screens start with those settings in place.
                    await _applicationService.LoadRemoteAppSettings();
                    App.GoToGuestPage();
                    UserDialogs.Instance.HideLoading();
                }
                PressEnabled = true;
            }
        }

        /// <summary>
        /// Each navigation is guarded by PressEnabled, so repeated taps cannot push the same page
        /// twice.
        /// </summary>
        private async Task GoLoginPageAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // No init data is passed, so the login page's email field starts empty.
                await CoreMethods.PushPageModel<LoginPageModel>();
                PressEnabled = true;
            }
        }

        private async Task GoSignUpPageAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // RegisterPageModel is pushed with no init data, so it starts with its own new,
                // empty User.
                await CoreMethods.PushPageModel<RegisterPageModel>();
                PressEnabled = true;
            }
        }
    }
}
