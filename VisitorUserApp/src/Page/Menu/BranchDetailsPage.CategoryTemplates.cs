/*
 * Builds the two row templates for a grouped category list in code: a header that shows the bound
 * Category text, and a fixed-height spacer. Both look up their colours through FindStaticResource,
 * which checks the page's own resources before the application's.
 */
using FreshMvvm;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    public partial class BranchDetailsPage : ContentPage
    {
        private DataTemplate CreateCategoryHeaderTemplate()
        {
            // The factory runs each time a row's content is created, so every row gets new views
            // and repeats its resource lookups.
            return new DataTemplate(() =>
            {
                var header = new ContentView
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    BackgroundColor = (Color)FindStaticResource("MyGridColor")
                };

                var categoryLabel = new Label
                {
                    FontSize = 18,
                    FontFamily = "BoldSFProDisplay",
                    TextColor = (Color)FindStaticResource("MyButtonColor")
                };
                // The path is relative to the row's BindingContext, so each grouped item needs a
                // Category property.
                categoryLabel.SetBinding(Label.TextProperty, "Category");

                header.Content = categoryLabel;
                return header;
            });
        }

        private DataTemplate CreateCategorySpacerTemplate()
        {
            return new DataTemplate(() =>
            {
                return new ContentView
                {
                    HeightRequest = 15,
                    BackgroundColor = (Color)FindStaticResource("MyBackgroundColor")
                };
            });
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // This is the fallback to the application-wide dictionary, whose indexer throws rather
            // than returning null when the key is missing.
            return Application.Current.Resources[key];
        }
    }
}
