/*
 * Builds the view that shows one appointment in a list, as a DataTemplate whose factory creates a
 * rounded card for each item. The card shows a date range, a time range and a request status, and
 * ends in a chevron image. All bindings except the tap command resolve against the item's own
 * binding context. The tap command is taken from the page's BindingContext and receives the item's
 * Id, so tapping a card hands that appointment's Id to GoAppointmentDetailsCommand.
 */
using VisitorUserApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page
{
    public partial class HomePage : ContentPage
    {
        public static int MyProperty { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private DataTemplate CreateAppointmentTemplate()
        {
            // The factory lambda runs each time the template inflates a view, so every item gets
            // its own labels, images and gesture recognizer, and none are shared between cards.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // Setting the source to the page makes the path walk the page's BindingContext
                // rather than the item's, which is where GoAppointmentDetailsCommand is looked up.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoAppointmentDetailsCommand", source: this));
                // This path has no source, so "Id" is read from the appointment item bound to this
                // card.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Id");

                var fromDateLabel = new Label
                {
                    Style = FindStyle("AppointmentTextStyle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // For a from date of 5 March this shows "05 Mar"; the month abbreviation follows
                // the current culture.
                fromDateLabel.SetBinding(Label.TextProperty, "AppointmentFromDateTime", stringFormat: "{0:dd MMM}");

                var toDateLabel = new Label
                {
                    Style = FindStyle("AppointmentTextStyle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The hyphen and spaces in the format are copied literally, so 7 March shows as "-
                // 07 Mar" next to the from date. The label is hidden whenever IsNotSameFramDate is
                // false, leaving only the from date.
                toDateLabel.SetBinding(Label.TextProperty, "AppointmentToDateTime", stringFormat: "{0:-  dd MMM}");
                toDateLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNotSameFramDate");

                var dateStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                dateStack.Children.Add(fromDateLabel);
                dateStack.Children.Add(toDateLabel);

                var fromTimeLabel = new Label
                {
                    Style = FindStyle("AppointmentTextStyle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The "hh:mm tt" format gives a 12-hour clock, so 14:30 shows as "02:30 PM".
                fromTimeLabel.SetBinding(Label.TextProperty, "AppointmentFromDateTime", stringFormat: "{0:hh:mm tt}");

                var dotsImage = new Image
                {
                    Source = "ic_three_dots_white.png",
                    WidthRequest = 30d,
                    HeightRequest = 10d,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var toTimeLabel = new Label
                {
                    Style = FindStyle("AppointmentTextStyle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                toTimeLabel.SetBinding(Label.TextProperty, "AppointmentToDateTime", stringFormat: "{0:hh:mm tt}");

                // The row reads from-time, a dots image, then to-time, left to right.
                var timeStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                timeStack.Children.Add(fromTimeLabel);
                timeStack.Children.Add(dotsImage);
                timeStack.Children.Add(toTimeLabel);

                var statusCaptionLabel = new Label
                {
                    Text = "Request Status: ",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = FindStyle("AppointmentStatusStyle"),
                    TextColor = Color.White,
                    FontFamily = "RegularPoppins"
                };

                var statusLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = FindStyle("AppointmentStatusStyle")
                };
                statusLabel.SetBinding(Label.TextProperty, "AppointmentStatus");
                // The status text and its colour both come from the item, so each status can carry
                // its own colour.
                statusLabel.SetBinding(Label.TextColorProperty, "AppointmentStatusColor");

                var statusStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                statusStack.Children.Add(statusCaptionLabel);
                statusStack.Children.Add(statusLabel);

                var detailsStack = new StackLayout();
                detailsStack.Children.Add(dateStack);
                detailsStack.Children.Add(timeStack);
                detailsStack.Children.Add(statusStack);

                var chevronImage = new Image
                {
                    Source = "ic_cheverot_white.png",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    WidthRequest = 10d,
                    HeightRequest = 10d
                };

                var cardStack = new StackLayout
                {
                    HeightRequest = 110d,
                    Padding = new Thickness(20, 10, 20, 5),
                    Style = FindStyle("BookingListStyle"),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5d
                };
                // A dynamic resource keeps following the "AppointmentBackgroundColor" entry, so
                // replacing that resource later recolours cards that already exist.
                cardStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppointmentBackgroundColor");
                // The gesture sits on the whole inner card, so a tap anywhere on it, chevron
                // included, runs the command.
                cardStack.GestureRecognizers.Add(tapGesture);
                cardStack.Children.Add(detailsStack);
                cardStack.Children.Add(chevronImage);

                // Zero padding lets the card fill the frame, and clipping to bounds trims the
                // card's background to the 10-unit rounded corners. The shadow is turned on for
                // Android only.
                var frame = new Frame
                {
                    CornerRadius = 10f,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    HasShadow = Device.RuntimePlatform == Device.Android,
                    Content = cardStack
                };

                var root = new StackLayout { Padding = new Thickness(20, 0, 20, 0) };
                root.Children.Add(frame);
                return root;
            });
        }
    }

}
