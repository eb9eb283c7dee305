/*
 * Resource dictionary whose XAML resources are compiled at build time and loaded when constructed.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
		public partial class WelnorenTheme : ResourceDictionary
		{
			public WelnorenTheme ()
			{
				// Without this call, the resources declared in XAML are never added.
				InitializeComponent ();
			}
        }
}
