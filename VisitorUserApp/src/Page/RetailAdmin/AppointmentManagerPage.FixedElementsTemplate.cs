/*
 * Shows the appointment manager screen without a navigation bar, bound to a new page model, and
 * builds a data template whose views display a bound DisplayDate inside a padded, resource-colored
 * container.
 */
using FreshMvvm;
using VisitorUserApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentManagerPage : ContentPage
    {
        public AppointmentManagerPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // Set after InitializeComponent, so XAML bindings resolve against this model.
            this.BindingContext = new AppointmentManagerPageModel();
        }

        public static string DataTempleteKey = "AppointmentManagerPage";


        public DataTemplate GetFixedElementsTemplate()
        {
            // The factory runs for each created view; a missing resource key or non-Color value
            // throws there.
            return new DataTemplate(() =>
            {
                var label = new Label()
                {
                    TextColor = (Color)Application.Current.Resources["MyButtonTextColor"],
                    FontFamily = "BoldPoppins"
                };
                // Resolved against each item's binding context.
                label.SetBinding(Label.TextProperty, "DisplayDate");

                var grid1 = new ContentView
                {
                    BackgroundColor = (Color)Application.Current.Resources["MyButtonColor"],
                    Padding = new Thickness(10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = label
                };


                return grid1;
            });
        }
    }
}
