/*
 * Builds two item templates in code for the home page: a tappable notice card showing a bound
 * image and preview text, and a horizontal row with an icon and a name. Each template is a factory
 * lambda, so every item gets its own views, whose bindings resolve against that item's
 * BindingContext. The notice card's tap command comes from the page element named "Home". The
 * card's label style is found through FindStyle, which checks page resources before application
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page
{
    public partial class HomePage : ContentPage
    {
        private DataTemplate CreateNoticeTemplate()
        {
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The source is the element named "Home", so the command is read from that
                // element's BindingContext instead of from the notice item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.GoNoticeDetailsPageCommand", source: this.FindByName<object>("Home")));
                // The "." path passes the whole notice item to the command as its parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var noticeImage = new Image
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 200d
                };
                noticeImage.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));

                // FindStyle can return null when the key is missing, and the label then keeps its
                // default look.
                var previewLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(15d, 10d, 0d, 0d),
                    Style = FindStyle("NoticeTextStyle")
                };
                previewLabel.SetBinding(Label.TextProperty, new Binding("PreviewMessage"));

                var cardContent = new StackLayout();
                cardContent.Children.Add(noticeImage);
                cardContent.Children.Add(previewLabel);

                // Zero padding lets the image reach the card's edges, and clipping keeps it inside
                // the rounded corners. The shadow is shown only on Android.
                var card = new Frame
                {
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 10f,
                    Margin = new Thickness(10d, 5d, 10d, 15d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    HasShadow = Device.RuntimePlatform == Device.Android,
                    Content = cardContent
                };

                var container = new StackLayout();
                // The tap gesture is on the outer container, so its area also takes in the card's
                // margin.
                container.GestureRecognizers.Add(tapGesture);
                container.Children.Add(card);
                return container;
            });
        }

        private DataTemplate CreateMenuItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(20d, 0d, 0d, 0d),
                    Spacing = 10d
                };

                var icon = new Image
                {
                    HeightRequest = 20d,
                    WidthRequest = 20d,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Each menu item must expose IconSource and Name for these bindings.
                icon.SetBinding(Image.SourceProperty, new Binding("IconSource"));
                container.Children.Add(icon);

                var nameLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 12d,
                    FontFamily = "BoldPoppins",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                container.Children.Add(nameLabel);

                return container;
            });
        }

        /// <summary>
        /// Looks in the page's resources first, then the application's. Returns null when the key
        /// is in neither or its value is not a Style.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
