/*
 * Backs a notice detail screen and lets the user share the notice or register and unregister for
 * its event. Init stores the incoming notice and then runs CheckEventCommand, which asks the event
 * service for the user's events and sets IsRegister or IsUnregister. The register, unregister and
 * share commands each check the base PressEnabled flag and clear it while they run, so repeated
 * taps are ignored until the work ends. Register and unregister both send the notice's EventId,
 * show an alert for the service's boolean result, and then pop this page.
 */
using Acr.UserDialogs;
using System;
using System.Linq;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.ViewModel.Notice;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace VisitorUserApp.PageModel.Notice
{
    public class NoticeDetailsPageModel : BasePageModel
    {
        private NoticeViewModel notice;

        public NoticeViewModel Notice
        {
            get => notice;
            set
            {
                if (Equals(notice, value))
                {
                    return;
                }
                notice = value;
                RaisePropertyChanged(nameof(Notice));
            }
        }
        private bool isEvent;

        public bool IsEvent
        {
            get => isEvent;
            set
            {
                if (isEvent == value)
                    return;

                isEvent = value;
                RaisePropertyChanged(nameof(IsEvent));
            }
        }
        private Command registerEventCommand;

        public Command RegisterEventCommand
        {
            get => registerEventCommand;
            set
            {
                if (Equals(registerEventCommand, value))
                {
                    return;
                }
                registerEventCommand = value;
                RaisePropertyChanged(nameof(RegisterEventCommand));
            }
        }
        private Command unregisterEventCommand;

        public Command UnRegisterEventCommand
        {
            get => unregisterEventCommand;
            set
            {
                if (Equals(unregisterEventCommand, value))
                {
                    return;
                }
                unregisterEventCommand = value;
                RaisePropertyChanged(nameof(UnRegisterEventCommand));
            }
        }

        private Command shareCommand;

        public Command ShareNoticeCommand
        {
            get => shareCommand;
            set
            {
                if (Equals(shareCommand, value))
                {
                    return;
                }
                shareCommand = value;
                RaisePropertyChanged(nameof(ShareNoticeCommand));
            }
        }

        private Command checkEventCommand;

        public Command CheckEventCommand
        {
            get => checkEventCommand;
            set
            {
                if (Equals(checkEventCommand, value))
                {
                    return;
                }
                checkEventCommand = value;
                RaisePropertyChanged(nameof(CheckEventCommand));
            }
        }

        private readonly IEventService _eventService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        /// <summary>
        /// The services come in through the constructor. Each command wraps an async method in an
        /// async lambda, so Execute returns at the first await and does not wait for the method to
        /// finish.
        /// </summary>
        public NoticeDetailsPageModel(IEventService eventService, ISecurityTokenDataStore securityTokenDataStore)
        {
            _eventService = eventService;
            _securityTokenDataStore = securityTokenDataStore;

            RegisterEventCommand = new Command(async () => await RegisterEventAsync());
            UnRegisterEventCommand = new Command(async () => await UnRegisterEventAsync());
            ShareNoticeCommand = new Command(async () => await ShareNoticeAsync());
            CheckEventCommand = new Command(async () => await CheckEventAsync());
        }

        /// <summary>
        /// This flag is set to true when CheckEventAsync finds the notice's event among the user's
        /// events. Nothing in this class sets it back to false.
        /// </summary>
        private bool isRegister;

        public bool IsRegister
        {
            get => isRegister;
            set
            {
                if (isRegister == value)
                    return;

                isRegister = value;
                RaisePropertyChanged(nameof(IsRegister));
            }
        }

        /// <summary>
        /// This flag is set to true when an event notice is not among the user's events. Like
        /// IsRegister, this class never clears it.
        /// </summary>
        private bool isUnregister;

        public bool IsUnregister
        {
            get => isUnregister;
            set
            {
                if (isUnregister == value)
                    return;

                isUnregister = value;
                RaisePropertyChanged(nameof(IsUnregister));
            }
        }

        /// <summary>
        /// Any argument that is not a NoticeViewModel, including null, leaves Notice unchanged and
        /// skips the event check.
        /// </summary>
        public override void Init(object noticeModel)
        {
            if (noticeModel != null && noticeModel is NoticeViewModel)
            {
                Notice = (NoticeViewModel)noticeModel;

                // Execute does not await the check, so Init returns before IsRegister or
                // IsUnregister are set. Bindings receive those values later through
                // property-change notifications.
                CheckEventCommand.Execute(null);
            }
        }

        /// <summary>
        /// The user's events are fetched for every notice type, but they are compared only when the
        /// notice is an event. For any other type, neither flag changes.
        /// </summary>
        private async Task CheckEventAsync()
        {
            var myEvents = await _eventService.GetMyEvents();
            if (Notice.Type == AnnoucementType.Event)
                if (myEvents.Any(x => x.EventId == Notice.EventId))
                {
                    IsRegister = true;
                }
                else
                {
                    IsUnregister = true;
                }
        }

        private async Task ShareNoticeAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // The shared text is the notice's FullMessage run through Utils.StripHTML, then a
                // newline, then the URL from Utils.ShrinkURL applied to the notice's image URL.
                // The notice title fills both Title and Subject.
                var url = Utils.ShrinkURL(Notice.ImageUrl);
                await Share.RequestAsync(new ShareTextRequest
                {
                    Title = Notice.Title,
                    Subject = Notice.Title,
                    Text = Utils.StripHTML(Notice.FullMessage) + "\n" + url
                });
                PressEnabled = true;
            }
        }

        private async Task RegisterEventAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;

                // Notice.EventId is nullable, and .Value throws if it has no value. For that
                // reason this command is meaningful only for notices that carry an event id.
                var registerDTO = new RegisterEventDTO
                {
                    EventId = Notice.EventId.Value
                };
                if (await _eventService.RegisterEvent(registerDTO))
                {
                    await CurrentPage.DisplayAlert("", "Registered Successfully",
                           Resources.Language.AppResources.OK);
                }
                else
                {
                    await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Register Fail",
                            Resources.Language.AppResources.OK);
                }

                // The page is popped after the alert is dismissed, whether registration succeeded
                // or failed. PressEnabled is restored only after the pop has been awaited.
                await CoreMethods.PopPageModel(false, true);

                PressEnabled = true;
            }
        }

        private async Task UnRegisterEventAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;

                // Cancelling sends the same RegisterEventDTO shape as registering, with only the
                // EventId filled in. It has the same requirement that Notice.EventId has a value.
                var registerDTO = new RegisterEventDTO
                {
                    EventId = Notice.EventId.Value
                };
                if (await _eventService.CancelEvent(registerDTO))
                {

                    await CurrentPage.DisplayAlert("", "Event booking is cancelled", Resources.Language.AppResources.OK);
                }
                else
                {
                    await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Cancel Fail", Resources.Language.AppResources.OK);
                }


                // As with registering, the page closes on success and on failure, after the user
                // has dismissed the alert.
                await CoreMethods.PopPageModel(false, true);
                PressEnabled = true;
            }
        }
    }
}
