using Xamarin.Forms;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// DatePicker drawn without border, margins or padding.
    /// </summary>
    public class BorderlessDatePicker : DatePicker
    {
    }
}
