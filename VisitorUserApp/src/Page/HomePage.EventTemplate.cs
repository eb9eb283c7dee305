/*
 * Builds the data template for the home page's event list. Each item is a padded, rounded card
 * holding a tappable horizontal row with the event name, its first start time, a request status
 * line and a chevron. Text bindings read from each item's own data, while the tap command comes
 * from the binding context of the element named "Home", which receives the item's Id.
 */
using VisitorUserApp.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page
{
    public partial class HomePage : ContentPage
    {
        private DataTemplate CreateEventItemTemplate()
        {
            // The factory runs once per created item, so every item gets its own view tree.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Padding = new Thickness(20, 0, 20, 10)
                };

                var card = new Frame
                {
                    CornerRadius = 10f,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    HasShadow = Device.RuntimePlatform == Device.Android
                };

                var row = new StackLayout();
                row.HeightRequest = 110;
                row.Padding = new Thickness(20, 10, 20, 5);
                // A dynamic resource makes the background follow later changes to
                // "EventBackgroundColor".
                row.SetDynamicResource(VisualElement.BackgroundColorProperty, "EventBackgroundColor");
                // Values set directly on the row, such as height and padding, take precedence over
                // setters in this style.
                row.Style = (Style)FindStaticResource("BookingListStyle");
                row.Spacing = 0;
                row.Orientation = StackOrientation.Horizontal;

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.GoEventDetailsCommand", source: this.FindByName<object>("Home")));
                // With no source, this binding uses the item's binding context, so the tapped
                // event's Id is passed as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Id"));
                row.GestureRecognizers.Add(tap);

                var details = new StackLayout();

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.Style = (Style)FindStaticResource("EventTextStyle");
                details.Children.Add(nameLabel);

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty,
                    new Binding("FirstEventDateTimeFrom", stringFormat: "{0:dd MMM, hh:mm tt}"));
                dateLabel.Style = (Style)FindStaticResource("EventTextStyle");
                details.Children.Add(dateLabel);

                var statusRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var statusCaption = new Label
                {
                    Text = "Request Status",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = "RegularPoppins"
                };
                statusCaption.Style = (Style)FindStaticResource("EventStatusStyle");
                // A color set directly overrides any text color in EventStatusStyle.
                statusCaption.TextColor = Color.Black;
                statusRow.Children.Add(statusCaption);

                var statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, new Binding("EventStatus"));
                statusLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                statusLabel.Style = (Style)FindStaticResource("EventStatusStyle");
                statusRow.Children.Add(statusLabel);

                details.Children.Add(statusRow);
                row.Children.Add(details);

                var chevron = new Image
                {
                    Source = ImageSource.FromFile("ic_cheverot_thin_black.png"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    WidthRequest = 10,
                    HeightRequest = 10
                };
                row.Children.Add(chevron);

                card.Content = row;
                itemLayout.Children.Add(card);
                return itemLayout;
            });
        }

        /// <summary>
        /// Looks in the page's own dictionary first and falls back to the application's, whose
        /// indexer throws when the key is missing from both.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
