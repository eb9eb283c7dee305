/*
 * Sets up the branch details page and builds, in code, the view for one branch item, with an image
 * on the left and name, description and prices on the right. The constructor assigns a new
 * BranchDetailViewModel, loads the page markup and turns on the iOS safe area for main.
 * CreateBranchItemView stacks a two-column grid above a thin separator, binding each element by
 * property name. Whatever binding context the item gets must therefore expose ImageUrl, Name,
 * ShortDescription, OriginalPrice, DisplayPrice, IsOriginalPriceShow and IsPromotionPriceShow. All
 * colors are read from application resources through GetColorResource.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace VisitorUserApp.Page.Menu
{
    public partial class BranchDetailsPage : ContentPage
    {
        public BranchDetailsPage()
        {
            // The view model is set before InitializeComponent, so bindings created while the
            // markup loads already have a context.
            BindingContext = new BranchDetailViewModel();
            InitializeComponent();

            // Safe-area insets are an iOS platform-specific setting; other platforms ignore it.
            main.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        private static Color GetColorResource(string key)
        {
            // The key must exist in the application resources and hold a Color. A missing key or a
            // value of another type makes this throw.
            return (Color)Application.Current.Resources[key];
        }

        private static View CreateBranchItemView()
        {
            // Spacing 0 keeps the separator flush against the grid with no gap.
            var itemLayout = new StackLayout
            {
                Spacing = 0
            };

            // Star widths split the row 35/65: for a 300-unit row this gives 105 and 195 units.
            // The 10-unit left padding comes out of that width.
            var itemGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(6.5, GridUnitType.Star) }
                },
                BackgroundColor = GetColorResource("MyGridColor"),
                HeightRequest = 120,
                Padding = new Thickness(10, 20, 0, 0)
            };

            var itemImage = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(itemImage, 0);
            itemImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");
            itemGrid.Children.Add(itemImage);

            // The ribbon shares column 0 with the product image and is added after it, so it is
            // drawn over the image's top-left corner.
            var ribbonImage = new Image
            {
                Source = "ic_ribbon_red",
                HeightRequest = 80,
                WidthRequest = 90,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(ribbonImage, 0);
            // The ribbon shows only when IsOriginalPriceShow is true, the same flag as the
            // struck-through price.
            ribbonImage.SetBinding(VisualElement.IsVisibleProperty, "IsOriginalPriceShow");
            itemGrid.Children.Add(ribbonImage);

            var detailLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 0)
            };
            Grid.SetColumn(detailLayout, 1);

            var nameLabel = new Label
            {
                TextColor = GetColorResource("MyButtonColor"),
                FontFamily = "BoldSFProDisplay",
                FontSize = 15
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            detailLayout.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                TextColor = GetColorResource("MyTextColor"),
                FontFamily = "BoldSFProDisplay",
                FontSize = 13,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            descriptionLabel.SetBinding(Label.TextProperty, "ShortDescription");
            detailLayout.Children.Add(descriptionLabel);

            var priceLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var originalPriceLabel = new Label
            {
                TextColor = GetColorResource("MyTextColor"),
                VerticalOptions = LayoutOptions.Center,
                TextDecorations = TextDecorations.Strikethrough,
                FontFamily = "BoldSFProDisplay",
                FontSize = 14,
                Margin = new Thickness(0, 0, 20, 0)
            };
            originalPriceLabel.SetBinding(Label.TextProperty, "OriginalPrice");
            // When IsOriginalPriceShow is true, the old price shows struck through, followed by
            // the 17-size DisplayPrice label.
            originalPriceLabel.SetBinding(VisualElement.IsVisibleProperty, "IsOriginalPriceShow");
            priceLayout.Children.Add(originalPriceLabel);

            var promotionPriceLabel = new Label
            {
                TextColor = GetColorResource("MyTextColor"),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "BoldSFProDisplay",
                FontSize = 14
            };
            promotionPriceLabel.SetBinding(Label.TextProperty, "DisplayPrice");
            // IsPromotionPriceShow controls a smaller 14-size copy of DisplayPrice, separate from
            // the larger one below.
            promotionPriceLabel.SetBinding(VisualElement.IsVisibleProperty, "IsPromotionPriceShow");
            priceLayout.Children.Add(promotionPriceLabel);

            var displayPriceLabel = new Label
            {
                TextColor = GetColorResource("MyTextColor"),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "BoldSFProDisplay",
                FontSize = 17
            };
            displayPriceLabel.SetBinding(Label.TextProperty, "DisplayPrice");
            displayPriceLabel.SetBinding(VisualElement.IsVisibleProperty, "IsOriginalPriceShow");
            priceLayout.Children.Add(displayPriceLabel);

            detailLayout.Children.Add(priceLayout);
            itemGrid.Children.Add(detailLayout);
            itemLayout.Children.Add(itemGrid);

            // The 1-unit BoxView in MyLineColor separates consecutive items.
            var separator = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = GetColorResource("MyLineColor")
            };
            itemLayout.Children.Add(separator);

            return itemLayout;
        }
    }
}
