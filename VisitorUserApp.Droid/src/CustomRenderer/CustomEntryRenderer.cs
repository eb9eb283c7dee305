/*
 * Registers a renderer for every Forms Entry. Only a CustomEntry whose ShowUnderline is false gets
 * a transparent background, so plain Entry controls keep the platform underline.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using VisitorUserApp.CustomControl;
using VisitorUserApp.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]
namespace VisitorUserApp.Droid.CustomRenderer
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // The as-cast yields null for a plain Entry, which skips the change. The flag is
                // read only here, so changing ShowUnderline later does not alter an existing
                // control.
                var element = e.NewElement as CustomEntry;
                if (element != null && !element.ShowUnderline)
                {
                    GradientDrawable gd = new GradientDrawable();
                    gd.SetColor((int)Android.Graphics.Color.Transparent);
                    Control.SetBackgroundDrawable(gd);
                }
            }
        }
    }
}
