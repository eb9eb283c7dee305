/*
 * Registers a renderer for every Forms TimePicker. Like the date picker renderer, it removes the
 * native background, margins and padding so only the time text shows.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using VisitorUserApp.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly:ExportRenderer(typeof(TimePicker), typeof(BorderlessTimePickerRenderer))]
namespace VisitorUserApp.Droid.CustomRenderer
{
    [Obsolete]
    public class BorderlessTimePickerRenderer : Xamarin.Forms.Platform.Android.TimePickerRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            // This runs only on first attach, when there is no old element, so the layout is reset
            // once per renderer.
            if (e.OldElement == null)
            {
                Control.Background = null;
                // The same zero-margin params object is shared by the renderer view and the native
                // control, so neither keeps an inset.
                var layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layoutParams.SetMargins(0, 0, 0, 0);
                LayoutParameters = layoutParams;
                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
