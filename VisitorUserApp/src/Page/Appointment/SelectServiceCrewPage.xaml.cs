/*
 * Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using FreshMvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Appointment;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectServiceCrewPage : ContentPage
{
    public SelectServiceCrewPage()
    {
        // Builds the XAML-declared controls; named elements stay null until this runs.
        InitializeComponent();
    }
}
