/*
 * Page model for the booking list screen, exposing two bindable commands: one creates an
 * appointment and one searches events. Both run the same guarded sequence. They check the shared
 * PressEnabled flag and show a loading dialog. They then ask the user service whether a selfie
 * photo has been taken, and either push the target page model or show an alert asking for a
 * profile photo. PressEnabled is cleared while this runs and restored in a finally block, so a tap
 * that arrives while it is cleared does nothing.
 */
using Acr.UserDialogs;
using FreshMvvm;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Booking
{
    public class BookingListPageModel : BasePageModel
    {
        /// <summary>
        /// Queried before each navigation to decide whether the user may leave this page.
        /// </summary>
        private readonly IUserService _userService;
        private ICommand _createAppointmentCommand;
        private ICommand _goSearchEventPageCommand;

        /// <summary>
        /// The setter skips the change notification when the same command instance is assigned
        /// again; GoSearchEventPageCommand follows the same rule.
        /// </summary>
        public ICommand CreateAppointmentCommand
        {
            get => _createAppointmentCommand;
            set
            {
                if (Equals(_createAppointmentCommand, value))
                {
                    return;
                }

                _createAppointmentCommand = value;

                RaisePropertyChanged("CreateAppointmentCommand");
            }
        }

        public ICommand GoSearchEventPageCommand
        {
            get => _goSearchEventPageCommand;
            set
            {
                if (Equals(_goSearchEventPageCommand, value))
                {
                    return;
                }

                _goSearchEventPageCommand = value;

                RaisePropertyChanged("GoSearchEventPageCommand");
            }
        }

        /// <summary>
        /// Both commands are created once here and wrap the async methods, so a bound button
        /// executes the guarded navigation without further setup.
        /// </summary>
        public BookingListPageModel(IUserService userService)
        {
            _userService = userService;

            CreateAppointmentCommand = new Command(async () =>
            {
                await CreateAppointmentAsync();
            });

            GoSearchEventPageCommand = new Command(async () =>
            {
                await GoSearchEventPageAsync();
            });
        }

        private async Task GoSearchEventPageAsync()
        {
            // Returns at once when PressEnabled is false, which is the case while either guarded
            // action in this page model is still running.
            if (PressEnabled)
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    PressEnabled = false;
                    try
                    {
                        if (await _userService.IsSelfiePhotoTaken())
                        {
                            // PushPageModelWithNewNavigation opens the search page in a fresh
                            // navigation container instead of pushing onto the current stack.
                            await CoreMethods.PushPageModelWithNewNavigation<Event.SearchEventPageModel>();
                        }
                        else
                        {
                            await CurrentPage.DisplayAlert(AppResources.Alert, "Please update profile photo first. This is for facial recognition door access purpose.", AppResources.OK);
                        }
                    }
                    finally
                    {
                        // Restored in finally so that a failing service call or navigation does
                        // not leave both commands disabled.
                        PressEnabled = true;
                    }
                    UserDialogs.Instance.HideLoading();
                }
            }
        }


        private async Task CreateAppointmentAsync()
        {
            // Same guard, loading dialog, selfie check and flag reset as GoSearchEventPageAsync;
            // only the destination page model differs.
            if (PressEnabled)
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    PressEnabled = false;
                    try
                    {
                        if (await _userService.IsSelfiePhotoTaken())
                        {
                            await CoreMethods.PushPageModelWithNewNavigation<CreateAppointmentPageModel>();
                        }
                        else
                        {
                            await CurrentPage.DisplayAlert(AppResources.Alert, "Please update profile photo first. This is for facial recognition door access purpose.", AppResources.OK);
                        }
                    }
                    finally
                    {
                        PressEnabled = true;
                    }
                    UserDialogs.Instance.HideLoading();
                }
            }
        }
    }
}
