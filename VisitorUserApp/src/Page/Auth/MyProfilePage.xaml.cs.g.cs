namespace VisitorUserApp.Page.Auth {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MyProfilePage : global::Xamarin.Forms.ContentPage {
        public MyProfilePage() {
            InitializeComponent();
        }
    }
}
