/*
 * Builds in code the visual tree for one appointment card: a header strip showing the start time,
 * a grid with the customer photo, details, approve and decline buttons and creation time, and a
 * one-unit divider line at the bottom. All displayed values and both button commands come from
 * bindings, so the tree holds no data and shows whatever binding context its host element gives
 * it. Colors are looked up by key with FindAppResource and cast to Color. The button grid is
 * registered by name in a name scope attached to the root.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    public partial class AppointmentManagerPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new tree with its own controls and name scope, and returns the root
        /// StackLayout typed as object.
        /// </summary>
        object LoadDataTemplate()
        {
            var startTimeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = (Color)FindAppResource("MyTextColor"),
                Margin = new Thickness(0, 0, 10, 0),
            };
            // The format uses a 12-hour clock with an AM/PM designator. For example, a StartTime
            // of 14:05 shows as "02:05 PM" under an English culture.
            startTimeLabel.SetBinding(Label.TextProperty, new Binding("StartTime", stringFormat: "{0:hh:mm tt}"));

            var customerPhoto = new Image
            {
                HeightRequest = 60,
                WidthRequest = 60,
                Aspect = Aspect.AspectFill
            };
            customerPhoto.SetBinding(Image.SourceProperty, new Binding("CustomerPhotoUrl"));

            // With zero padding the frame wraps the 60x60 image. IsClippedToBounds trims the photo
            // to the frame's rounded corners.
            var photoFrame = new Frame
            {
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = Device.RuntimePlatform == Device.Android ? 100 : Device.RuntimePlatform == Device.iOS ? 30 : 0,
                HasShadow = Device.RuntimePlatform == Device.Android,
                Content = customerPhoto
            };
            // The first grid column is Auto width, so it is as wide as this photo frame.
            Grid.SetColumn(photoFrame, 0);

            var customerNameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = (Color)FindAppResource("MyButtonColor"),
            };
            customerNameLabel.SetBinding(Label.TextProperty, new Binding("CustomerName"));

            var servicesLabel = new Label
            {
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            servicesLabel.SetBinding(Label.TextProperty, new Binding("ServicesOrdered"));

            var locationLabel = new Label
            {
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            locationLabel.SetBinding(Label.TextProperty, new Binding("Location"));

            var remarksCaptionLabel = new Label
            {
                Text = "Remarks:",
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            // The caption and the remarks text both bind to RemarkVisibility, so they appear and
            // disappear together. The bound value has to resolve to a bool.
            remarksCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RemarkVisibility"));

            var remarksLabel = new Label
            {
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            remarksLabel.SetBinding(Label.TextProperty, new Binding("Remarks"));
            remarksLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("RemarkVisibility"));

            // The details sit in column 1, which is Star width and takes the space the photo
            // leaves. Spacing 0 stacks the lines with no gaps between them.
            var detailsLayout = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                Spacing = 0,
                Children =
                {
                    customerNameLabel,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { servicesLabel }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { locationLabel }
                    },
                    remarksCaptionLabel,
                    remarksLabel,
                }
            };
            Grid.SetColumn(detailsLayout, 1);

            // The approve button's text is bound through ApproveButtonName, while the decline
            // button has fixed text. Each button's command comes from the binding context.
            var approveButton = new Button
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 8,
                TextColor = (Color)FindAppResource("MyButtonTextColor"),
                BackgroundColor = (Color)FindAppResource("MyButtonColor")
            };
            Grid.SetColumn(approveButton, 0);
            approveButton.SetBinding(Button.TextProperty, new Binding("ApproveButtonName"));
            approveButton.SetBinding(Button.CommandProperty, new Binding("ApproveCommand"));

            var declineButton = new Button
            {
                Text = "Decline",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 8,
                TextColor = (Color)FindAppResource("MyTextColor"),
                BackgroundColor = (Color)FindAppResource("MyBackgroundColor")
            };
            Grid.SetColumn(declineButton, 1);
            declineButton.SetBinding(Button.CommandProperty, new Binding("DeclineCommand"));

            // The two Star columns split the width equally between the approve and decline
            // buttons. The StyleId matches the name registered in the name scope below.
            var btnGridLayout = new Grid
            {
                StyleId = "btnGridLayout",
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 15, 0, 0),
                Children = { approveButton, declineButton }
            };
            // This spans both columns of row 1 so the buttons sit under the photo and details
            // together.
            Grid.SetColumnSpan(btnGridLayout, 2);
            Grid.SetRow(btnGridLayout, 1);

            var createdAtLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 13,
            };
            // Row 2 spans both columns, and End alignment pushes the creation time to the right
            // edge.
            Grid.SetRow(createdAtLabel, 2);
            Grid.SetColumnSpan(createdAtLabel, 2);
            createdAtLabel.SetBinding(Label.TextProperty, new Binding("CreatedAt"));

            // The children stack top to bottom: the time header, the content grid, then the
            // divider.
            var root = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new ContentView
                    {
                        // The header and the grid share the MyLineColor background, so they read
                        // as one block. Only the 5-unit top padding and the right-aligned time set
                        // the header apart.
                        BackgroundColor = (Color)FindAppResource("MyLineColor"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(0, 5, 0, 0),
                        Content = startTimeLabel
                    },
                    new Grid
                    {
                        BackgroundColor = (Color)FindAppResource("MyLineColor"),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        Padding = new Thickness(10, 0, 10, 10),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            photoFrame,
                            detailsLayout,
                            btnGridLayout,
                            createdAtLabel
                        }
                    },
                    new BoxView
                    {
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        BackgroundColor = (Color)FindAppResource("MyButtonTextColor"),
                    }
                }
            };

            // Giving each root its own scope keeps the name "btnGridLayout" local to this card.
            // Separate cards therefore do not clash over the same name, and a lookup by that name
            // from inside this tree finds this card's button grid.
            var nameScope = new NameScope();
            NameScope.SetNameScope(root, nameScope);
            ((INameScope)nameScope).RegisterName("btnGridLayout", btnGridLayout);

            return root;
        }
    }
}
