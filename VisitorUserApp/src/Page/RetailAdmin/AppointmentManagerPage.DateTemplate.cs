/*
 * Builds a list item template that shows each item's DisplayDate as bold text on a padded, colored
 * strip, taking both colors from the page's resources first.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    public partial class AppointmentManagerPage : ContentPage
    {
        private DataTemplate CreateDisplayDateTemplate()
        {
            // The factory runs for each realized item, so every item gets its own Label and
            // ContentView.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    TextColor = (Color)FindResource("MyButtonTextColor"),
                    FontFamily = "BoldPoppins"
                };
                // Resolves against each item's BindingContext.
                label.SetBinding(Label.TextProperty, "DisplayDate");

                return new ContentView
                {
                    Padding = new Thickness(8),
                    BackgroundColor = (Color)FindResource("MyButtonColor"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = label
                };
            });
        }

        private object FindResource(string key)
        {
            // Page entries win over application entries with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Fallback when the page has no such key; a key the application resources lack too
            // gives null.
            return FindAppResource(key);
        }
    }
}
