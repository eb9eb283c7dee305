/*
 * Loads the page from compiled XAML and republishes its named product stack layout through a
 * public field.
 */
namespace VisitorUserApp.Page.Membership;
[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class FreebiesBookingConfirmationPage : global::Xamarin.Forms.ContentPage {
    
    public global::Xamarin.Forms.StackLayout _productLayout;

    public FreebiesBookingConfirmationPage() {
        InitializeComponent();
        // Runs after InitializeComponent, which assigns the XAML-named productLayout; copying it
        // earlier would store null.
        _productLayout = productLayout;
    }
}
