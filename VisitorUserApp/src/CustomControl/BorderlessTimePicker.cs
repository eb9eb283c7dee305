using Xamarin.Forms;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// TimePicker drawn without border, margins or padding.
    /// </summary>
    public class BorderlessTimePicker : TimePicker
    {
    }
}
