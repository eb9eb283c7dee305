/*
 * A confirmation popup for registering for an event. The constructor wraps the event in an
 * EventDetailsPageModel, and that page model becomes the XAML binding context. Tapping Yes closes
 * the popup and then runs the page model's register command and its go-to-main-page command.
 * Tapping No only closes the popup. Both handlers share the PressEnabled flag, so repeated taps
 * are ignored while the popup is being dismissed.
 */
using System;
using Plugin.Connectivity;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.PageModel.Event;
using VisitorUserApp.ViewModel.Event;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterEventPopUpPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Fields

        /// <summary>
        /// Created in the constructor, and the same instance serves as the binding context.
        /// </summary>
        VisitorUserApp.PageModel.Event.EventDetailsPageModel pageModel;

        VisitorUserApp.ViewModel.Event.EventViewModel eventModel;

        /// <summary>
        /// True while a button tap may be handled; each handler clears it until its pop has
        /// finished.
        /// </summary>
        bool pressEnabled = true;

        #endregion

        #region Properties

        public VisitorUserApp.PageModel.Event.EventDetailsPageModel PageModel
        {
            get { return pageModel; }
            set
            {
                if (object.Equals(pageModel, value))
                    return;

                pageModel = value;
                OnPropertyChanged();
            }
        }

        public VisitorUserApp.ViewModel.Event.EventViewModel Event
        {
            get { return eventModel; }
            set
            {
                if (object.Equals(eventModel, value))
                    return;

                eventModel = value;
                OnPropertyChanged();
            }
        }

        bool PressEnabled
        {
            get { return pressEnabled; }
            set
            {
                if (pressEnabled == value)
                    return;

                pressEnabled = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Constructors

        public RegisterEventPopUpPage(VisitorUserApp.ViewModel.Event.EventViewModel eventModel,
            VisitorUserApp.Abstractions.IEventService eventService,
            ISecurityTokenDataStore securityTokenDataStore)
        {
            InitializeComponent();
            Event = eventModel;
            // PageModel is assigned first and then becomes BindingContext, so XAML bindings
            // resolve against the page model rather than against this page.
            BindingContext = PageModel = new EventDetailsPageModel(eventModel, eventService,  securityTokenDataStore);
        }

        #endregion

        #region Event Handlers

        async void Yes_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled)
            {
                // The flag is cleared before the await, so a second tap during the pop falls
                // through the if and does nothing.
                PressEnabled = false;

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                // ICommand.Execute returns void, so any asynchronous work in these commands is not
                // awaited, and PressEnabled is reset as soon as they start.
                PageModel.ClickRegisterEventCommand.Execute(null);
                PageModel.GoToMainPageCommand.Execute(null);

                PressEnabled = true;
            }
        }

        async void No_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled)

            {
                PressEnabled = false;

                // The No path only closes the popup and runs no page-model command.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                PressEnabled = true;
            }
        }

        #endregion
    }
}
