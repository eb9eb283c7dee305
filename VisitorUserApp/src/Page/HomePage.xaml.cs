/*
 * Builds the home page's view tree in code, binding it to the page's view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using VisitorUserApp.CustomControl;

namespace VisitorUserApp.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Both empty-state cards and the appointment panel run GoBookingListCommand when tapped.
        /// </summary>
        private void InitializeComponent()
        {
            var appointmentTemplate = new DataTemplate(LoadAppointmentTemplate);
            var eventTemplate = new DataTemplate(LoadEventTemplate);
            var homeDataTemplateSeletor = new HomeDataTemplateSeletor
            {
                AppointmentTemplate = appointmentTemplate,
                EventTemplate = eventTemplate
            };

            Resources = new ResourceDictionary();
            Resources.Add("appointmentTemplate", appointmentTemplate);
            Resources.Add("eventTemplate", eventTemplate);
            Resources.Add("homeDataTemplateSeletor", homeDataTemplateSeletor);

            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "MyBackgroundColor");

            Home = this;

            var primaryColor = Color.FromHex("#395AFF");

            // Notices carousel with its indicator
            indicatorView = new IndicatorView
            {
                IndicatorColor = Color.LightGray,
                IndicatorsShape = IndicatorShape.Circle,
                HeightRequest = 70,
                SelectedIndicatorColor = primaryColor,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = Device.RuntimePlatform == Device.iOS
                    ? LayoutOptions.FillAndExpand
                    : Device.RuntimePlatform == Device.Android ? LayoutOptions.CenterAndExpand : default(LayoutOptions)
            };

            EventCarousel = new CarouselView
            {
                IndicatorView = indicatorView,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new DataTemplate(LoadNoticeTemplate)
            };
            EventCarousel.SetBinding(ItemsView.ItemsSourceProperty, "Notices");

            NoticeLayout = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 300
            };
            NoticeLayout.Children.Add(EventCarousel);
            NoticeLayout.Children.Add(indicatorView);

            // Appointments empty view
            var appointmentEmptyLayout = new StackLayout
            {
                Margin = new Thickness(20, 10, 20, 10),
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 15
            };
            appointmentEmptyLayout.SetBinding(IsVisibleProperty, new Binding("BindingContext.AppointmentEmptyViewVisibility", source: this));
            var appointmentLayoutTap = new TapGestureRecognizer();
            appointmentLayoutTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoBookingListCommand", source: this));
            appointmentEmptyLayout.GestureRecognizers.Add(appointmentLayoutTap);

            var appointmentHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            appointmentHeader.Children.Add(new Image
            {
                Source = "ic_appointment_header.png",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            appointmentHeader.Children.Add(new Label
            {
                Text = "Appointments",
                Style = (Style)Application.Current.Resources["MediumTitleStyle"],
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            appointmentEmptyLayout.Children.Add(appointmentHeader);

            var appointmentCard = new PancakeView
            {
                CornerRadius = new CornerRadius(10),
                HeightRequest = 150,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10),
                BackgroundColor = Color.Transparent,
                Border = new Border { Color = primaryColor, Thickness = 3 }
            };
            Grid.SetRow(appointmentCard, 3);
            var appointmentCardTap = new TapGestureRecognizer();
            appointmentCardTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoBookingListCommand", source: this));
            appointmentCard.GestureRecognizers.Add(appointmentCardTap);

            var appointmentCardContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 10
            };
            var appointmentCardItems = new StackLayout();
            var noAppointmentLabel = new Label
            {
                Text = "You have no Appointment",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noAppointmentLabel.SetDynamicResource(StyleProperty, "MediumDescStyle");
            appointmentCardItems.Children.Add(noAppointmentLabel);
            appointmentCardItems.Children.Add(new Image
            {
                Source = "ic_add_appointment.png",
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            var bookAppointmentLabel = new Label
            {
                Text = "Book an appointment now",
                TextColor = primaryColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            bookAppointmentLabel.SetDynamicResource(StyleProperty, "MediumDescStyle");
            appointmentCardItems.Children.Add(bookAppointmentLabel);
            appointmentCardContent.Children.Add(appointmentCardItems);
            appointmentCard.Content = appointmentCardContent;
            appointmentEmptyLayout.Children.Add(appointmentCard);

            var headerLayout = new StackLayout { Spacing = 0 };
            headerLayout.Children.Add(NoticeLayout);
            headerLayout.Children.Add(appointmentEmptyLayout);

            // Events empty view
            var eventEmptyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 15
            };
            eventEmptyLayout.SetBinding(IsVisibleProperty, new Binding("BindingContext.EventEmptyViewVisibility", source: this));

            var eventHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 15, 0, 0) : default(Thickness)
            };
            eventHeader.Children.Add(new Image
            {
                Source = "ic_event_header.png",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            eventHeader.Children.Add(new Label
            {
                Text = "Events",
                Style = (Style)Application.Current.Resources["MediumTitleStyle"],
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            eventEmptyLayout.Children.Add(eventHeader);

            var eventCard = new PancakeView
            {
                CornerRadius = new CornerRadius(10),
                HeightRequest = 150,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10),
                BackgroundColor = Color.Transparent,
                Border = new Border { Color = Color.FromHex("#FFD500"), Thickness = 3 }
            };
            Grid.SetRow(eventCard, 3);
            var eventCardTap = new TapGestureRecognizer();
            eventCardTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoBookingListCommand", source: this));
            eventCard.GestureRecognizers.Add(eventCardTap);

            var eventCardContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 10
            };
            var eventCardItems = new StackLayout();
            var noEventLabel = new Label
            {
                Text = "You have no Event",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noEventLabel.SetDynamicResource(StyleProperty, "MediumDescStyle");
            eventCardItems.Children.Add(noEventLabel);
            eventCardItems.Children.Add(new Image
            {
                Source = "ic_add_event.png",
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            var bookEventLabel = new Label
            {
                Text = "Book an event now",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            bookEventLabel.SetDynamicResource(StyleProperty, "MediumDescStyle");
            eventCardItems.Children.Add(bookEventLabel);
            eventCardContent.Children.Add(eventCardItems);
            eventCard.Content = eventCardContent;
            eventEmptyLayout.Children.Add(eventCard);

            var footerLayout = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 0),
                Margin = new Thickness(0, 20, 0, 0)
            };
            footerLayout.Children.Add(eventEmptyLayout);

            // Home list
            HomeCollection = new CollectionView
            {
                ItemTemplate = homeDataTemplateSeletor,
                IsGrouped = true,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 10, 0, 10),
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 10 },
                Header = headerLayout,
                GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate),
                Footer = footerLayout
            };
            HomeCollection.SetBinding(ItemsView.ItemsSourceProperty, "HomeDatas");

            var refreshView = new RefreshView
            {
                Content = HomeCollection
            };
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing", BindingMode.OneWay);
            refreshView.SetBinding(RefreshView.CommandProperty, "GetHomeDataCommand");

            var rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0
            };
            rootLayout.Children.Add(refreshView);

            Content = rootLayout;
        }
    }
}
