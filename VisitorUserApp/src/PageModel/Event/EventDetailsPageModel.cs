/*
 * Page model for one event's detail screen: it holds the selected event, builds the date/time and
 * organiser rows in code, and offers register and unregister actions. Init receives the
 * EventViewModel passed during navigation and replaces Event with it. It then rebuilds the two
 * layouts on the bound EventDetailsPage and marks the event as full when participants reach the
 * maximum. The Register and UnRegister commands only open popups, handing them the event, the
 * event service and the token store. The Click commands call the event service directly and
 * broadcast "RefreshEvent" through MessagingCenter on success, which SearchEventPageModel uses to
 * reload its list, or show an alert on failure.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.Page.Event;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Event;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Event
{
    public class EventDetailsPageModel : BasePageModel
    {
        private Command _registerEventCommand;
        private Command _clickRegisterEventCommand;
        private Command _unRegisterEventCommand;
        private Command _clickUnRegisterEventCommand;
        private Command _goToMainPageCommand;
        /// <summary>
        /// Starts as an empty view model so bindings have a non-null source before the constructor
        /// or Init assigns the real event.
        /// </summary>
        private EventViewModel _event = new EventViewModel();
        private readonly IEventService _eventService;
        /// <summary>
        /// Only forwarded to the register and unregister popup pages; this class never reads it
        /// itself.
        /// </summary>
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public EventViewModel Event
        {
            get => _event;
            set
            {
                if (Equals(_event, value))
                {
                    return;
                }

                _event = value;

                RaisePropertyChanged("Event");
            }
        }

        /// <summary>
        /// Event is set here from the constructor argument, but the date and organiser layouts are
        /// built only in Init, which also replaces Event with the navigation parameter.
        /// </summary>
        public EventDetailsPageModel(EventViewModel eventModel, IEventService eventService, ISecurityTokenDataStore securityTokenDataStore)
        {
            Event = eventModel;
            _eventService = eventService;
            _securityTokenDataStore = securityTokenDataStore;
            GoToMainPageCommand = new Command(() =>
            {
                GoToMainPageAsync();
            });
            RegisterEventCommand = new Command(async () =>
            {
                await RegisterEventAsync();
            });
            UnRegisterEventCommand = new Command(async () =>
            {
                await UnRegisterEventAsync();
            });
            ClickRegisterEventCommand = new Command(async () =>
            {
                await ClickRegisterEventAsync();
            });
            ClickUnRegisterEventCommand = new Command(async () =>
            {
                await ClickUnRegisterEventAsync();
            });
        }

        /// <summary>
        /// Opens the register popup, whereas ClickRegisterEventCommand performs the service call
        /// directly.
        /// </summary>
        public Command RegisterEventCommand
        {
            get => _registerEventCommand;
            set
            {
                if (Equals(_registerEventCommand, value))
                {
                    return;
                }

                _registerEventCommand = value;

                RaisePropertyChanged("RegisterEventCommand");
            }
        }

        public Command ClickRegisterEventCommand
        {
            get => _clickRegisterEventCommand;
            set
            {
                if (Equals(_clickRegisterEventCommand, value))
                {
                    return;
                }

                _clickRegisterEventCommand = value;

                RaisePropertyChanged("ClickRegisterEventCommand");
            }
        }

        /// <summary>
        /// Opens the unregister popup, whereas ClickUnRegisterEventCommand performs the cancel call
        /// directly.
        /// </summary>
        public Command UnRegisterEventCommand
        {
            get => _unRegisterEventCommand;
            set
            {
                if (Equals(_unRegisterEventCommand, value))
                {
                    return;
                }

                _unRegisterEventCommand = value;

                RaisePropertyChanged("UnRegisterEventCommand");
            }
        }

        public Command ClickUnRegisterEventCommand
        {
            get => _clickUnRegisterEventCommand;
            set
            {
                if (Equals(_clickUnRegisterEventCommand, value))
                {
                    return;
                }

                _clickUnRegisterEventCommand = value;

                RaisePropertyChanged("ClickUnRegisterEventCommand");
            }
        }

        public Command GoToMainPageCommand
        {
            get => _goToMainPageCommand;
            set
            {
                if (Equals(_goToMainPageCommand, value))
                {
                    return;
                }

                _goToMainPageCommand = value;

                RaisePropertyChanged("GoToMainPageCommand");
            }
        }

        /// <summary>
        /// Any parameter that is not an EventViewModel is ignored, leaving Event as the constructor
        /// set it and the layouts unbuilt.
        /// </summary>
        public override void Init(object eventModel)
        {
            if (eventModel != null && eventModel is EventViewModel)
            {
                Event = (EventViewModel)eventModel;

                // Both builders read the page through CurrentPage and do nothing if it is not an
                // EventDetailsPage, so they depend on the page being bound by the time Init runs.
                GenerateDateTimeLayout(Event.EventDateTime);
                GenerateOrganiserLayout(Event.OrganiserName);
                // Only exact equality sets the flag: 20 participants of a maximum of 20 sets it,
                // while 19 of 20 leaves it untouched. This method only ever sets it to true, never
                // back to false.
                if (Event.CurrentNumberofParticipant == Event.MaximumNumberofVisitor)
                {
                    Event.ShowCapacityStatus = true;
                }
                
            }
        }

        /// <summary>
        /// Replaces every child of the page's organiser layout with one row per organiser, in list
        /// order; an empty list leaves the layout empty.
        /// </summary>
        private void GenerateOrganiserLayout(List<Organiser> organiserName)
        {
            var eventDetailsPage = CurrentPage as EventDetailsPage;

            if (eventDetailsPage == null)
            {
                return;
            }

            // Clearing first keeps rows from piling up when Init runs again on the same page.
            if (eventDetailsPage._organiserLayout.Children.Count > 0)
            {
                eventDetailsPage._organiserLayout.Children.Clear();
            }
            foreach (var item in organiserName)
            {
                eventDetailsPage._organiserLayout.Children.Add(GenerateSingleOrganiser(item.Name));
            }
        }

        /// <summary>
        /// Builds one organiser row: a 15 by 15 person icon followed by the name in 12-point black
        /// text, with 15 units of top padding and 5 units of spacing.
        /// </summary>
        private StackLayout GenerateSingleOrganiser(string name)
        {
            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0, 15, 0, 0),
                Spacing = 5
            };

            Image image = new Image();
            image.Source = "ic_person_black.png";
            image.HeightRequest = 15;
            image.WidthRequest = 15;

            Label label = new Label();
            label.Text = name;
            label.TextColor = Color.Black;
            label.FontSize = 12;
            label.FontFamily = "RegularPoppins";

            stackLayout.Children.Add(image);
            stackLayout.Children.Add(label);

            return stackLayout;
        }

        /// <summary>
        /// Same rebuild pattern as the organiser layout, adding one row per time slot and using
        /// only each slot's StartTime.
        /// </summary>
        private void GenerateDateTimeLayout(List<EventTimeSlot> numberOfDateTime)
        {
            var eventDetailsPage = CurrentPage as EventDetailsPage;

            if (eventDetailsPage == null)
            {
                return;
            }

            // Cleared for the same reason as the organiser layout, so a repeated Init shows each
            // slot once.
            if (eventDetailsPage._dateTimeLayout.Children.Count > 0)
            {
                eventDetailsPage._dateTimeLayout.Children.Clear();
            }
            foreach (var item in numberOfDateTime)
            {
                eventDetailsPage._dateTimeLayout.Children.Add(GenerateSingleChild(item.StartTime));
            }
        }

        /// <summary>
        /// Each row holds two horizontal groups: a calendar icon with the date and a clock icon
        /// with the time. Both are grey 12-point text.
        /// </summary>
        private StackLayout GenerateSingleChild(DateTime time)
        {
            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal            
            };

            var dateStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5
            };

            Image imageCalendar = new Image();
            imageCalendar.Source = "ic_calendar_black.png";
            imageCalendar.HeightRequest = 15;
            imageCalendar.WidthRequest = 15;

            Label labelDate = new Label();
            // The format gives the full weekday name, a two-digit day, the full month name and a
            // four-digit year, all in the current culture.
            labelDate.Text = time.ToString("dddd, dd MMMM yyyy");
            labelDate.TextColor = Color.FromHex("#929292");
            labelDate.FontSize = 12;
            labelDate.FontFamily = "RegularPoppins";

            dateStackLayout.Children.Add(imageCalendar);
            dateStackLayout.Children.Add(labelDate);

            var timeStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5,
                Padding = 5
            };

            Image imageTime = new Image();
            imageTime.Source = "ic_clock_black.png";
            imageTime.HeightRequest = 15;
            imageTime.WidthRequest = 15;

            Label labelTime = new Label();
            // The format gives the hour without a leading zero, two-digit minutes and the AM/PM
            // designator of the current culture.
            labelTime.Text = time.ToString("h:mm tt");
            labelTime.TextColor = Color.FromHex("#929292");
            labelTime.FontSize = 12;
            labelTime.FontFamily = "RegularPoppins";

            timeStackLayout.Children.Add(imageTime);
            timeStackLayout.Children.Add(labelTime);

            stackLayout.Children.Add(dateStackLayout);
            stackLayout.Children.Add(timeStackLayout);
            return stackLayout;
        }

        /// <summary>
        /// PressEnabled blocks a second popup while the first push is still in progress. It becomes
        /// true again as soon as PushAsync completes, not when the popup closes.
        /// </summary>
        private async Task RegisterEventAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // The popup receives this same Event instance, so any change the popup makes to it
                // is visible on this page.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Page.PopUp.RegisterEventPopUpPage(Event, _eventService, _securityTokenDataStore), true);
                PressEnabled = true;
            }
        }

        /// <summary>
        /// Mirror of RegisterEventAsync that opens the unregister popup under the same PressEnabled
        /// guard.
        /// </summary>
        private async Task UnRegisterEventAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Page.PopUp.UnRegisterEventPopUpPage(Event, _eventService, _securityTokenDataStore), true);
                PressEnabled = true;
            }
        }

        /// <summary>
        /// Only the event id is sent; the service answers with a boolean that decides between a
        /// refresh broadcast and an alert.
        /// </summary>
        private async Task ClickRegisterEventAsync()
        {
            var registerEventDTO = new RegisterEventDTO()
            {
                EventId = Event.EventId
            };

            var result = await _eventService.RegisterEvent(registerEventDTO);
            if (result)
            {
                // Sent with this instance as the sender; subscribers registered for
                // EventDetailsPageModel senders, such as SearchEventPageModel, reload their event
                // list.
                MessagingCenter.Send(this, "RefreshEvent");
            }
            else
            {
                // The alert is shown on the application's main page rather than on CurrentPage.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Alert, "Fail to register event", AppResources.OK);
            }
        }

        /// <summary>
        /// Cancellation reuses RegisterEventDTO with the same single EventId field and calls
        /// CancelEvent; success and failure are handled as in ClickRegisterEventAsync.
        /// </summary>
        private async Task ClickUnRegisterEventAsync()
        {
            var registerEventDTO = new RegisterEventDTO()
            {
                EventId = Event.EventId
            };

            var result = await _eventService.CancelEvent(registerEventDTO);
            if (result)
            {
                MessagingCenter.Send(this, "RefreshEvent");
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Alert, "Fail to cancel event", AppResources.OK);
            }
        }

    }
}
