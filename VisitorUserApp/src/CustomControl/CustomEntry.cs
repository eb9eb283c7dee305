using Xamarin.Forms;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// Entry whose platform underline shows only when ShowUnderline is set; it is off by default.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty ShowUnderlineProperty =
            BindableProperty.Create(nameof(ShowUnderline), typeof(bool), typeof(CustomEntry), false);

        public bool ShowUnderline
        {
            get => (bool)GetValue(ShowUnderlineProperty);
            set => SetValue(ShowUnderlineProperty, value);
        }
    }
}
