using Xamarin.Forms;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// Editor drawn without the platform underline.
    /// </summary>
    public class CustomEditor : Editor
    {
    }
}
