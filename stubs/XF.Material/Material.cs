// Stands in for XF.Material (XF.Material.Forms.Material): the library's start-up call that App.xaml.cs makes.
using Xamarin.Forms;

namespace XF.Material.Forms
{
    public static class Material
    {
        internal static Application Application { get; private set; }

        public static void Init(Application app)
        {
            Application = app;
        }
    }
}
