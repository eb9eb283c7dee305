/*
 * A confirmation popup for unregistering from an event. The constructor stores the event and
 * builds an EventDetailsPageModel that also serves as the binding context. Tapping yes dismisses
 * the popup, then runs the page model's unregister command and then its command to go to the main
 * page. Tapping no only dismisses the popup. A private flag makes both handlers ignore repeated
 * taps while the popup is closing.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.PageModel.Event;
using VisitorUserApp.ViewModel.Event;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnRegisterEventPopUpPage : PopupPage
    {
        private EventDetailsPageModel pageModel;
        public EventDetailsPageModel PageModel
        {
            get => pageModel;
            set
            {
                // Reassigning the same instance returns early, so no change notification is
                // raised.
                if (Equals(pageModel, value))
                    return;

                pageModel = value;
                OnPropertyChanged();
            }
        }

        private EventViewModel eventModel;
        public EventViewModel Event
        {
            get => eventModel;
            set
            {
                if (Equals(eventModel, value))
                    return;

                eventModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts true so that the first tap on either button is handled.
        /// </summary>
        private bool pressEnabled = true;
        private bool PressEnabled
        {
            get => pressEnabled;
            set
            {
                if (pressEnabled == value)
                    return;

                pressEnabled = value;
                OnPropertyChanged();
            }
        }

        public UnRegisterEventPopUpPage(EventViewModel eventModel, IEventService eventService, ISecurityTokenDataStore securityTokenDataStore)
        {
            InitializeComponent();
            Event = eventModel;
            // The page model, not the page, is the binding target, so the XAML bindings resolve
            // against the page model's members.
            BindingContext = PageModel = new EventDetailsPageModel(eventModel, eventService, securityTokenDataStore);
        }

        private async void Yes_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // The popup is dismissed before either command runs, and the unregister command is
                // issued before navigation.
                await PopupNavigation.Instance.PopAsync(true);
                PageModel.ClickUnRegisterEventCommand.Execute(null);
                PageModel.GoToMainPageCommand.Execute(null);
                // Execute returns void, so the flag is reset once the commands have been started,
                // not when any work they begin has finished.
                PressEnabled = true;
            }
        }

        private async void No_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await PopupNavigation.Instance.PopAsync(true);
                PressEnabled = true;
            }
        }
    }
}
