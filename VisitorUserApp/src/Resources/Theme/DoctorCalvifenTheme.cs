/*
 * Declares a resource dictionary whose contents come from XAML compiled at build time.
 */
namespace VisitorUserApp.Resources.Theme
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DoctorCalvifenTheme : global::Xamarin.Forms.ResourceDictionary
	{
		
		/// <summary>
		/// InitializeComponent loads the XAML-declared resources into this dictionary.
		/// </summary>
		public DoctorCalvifenTheme () =>
			this.InitializeComponent ();
	}
}
