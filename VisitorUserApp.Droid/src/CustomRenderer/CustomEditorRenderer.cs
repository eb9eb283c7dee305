/*
 * Registers a renderer for every Forms Editor. It replaces the native control's background with a
 * transparent GradientDrawable, which removes the default underline and frame.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using VisitorUserApp.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Editor), typeof(CustomEditorRenderer))]
namespace VisitorUserApp.Droid.CustomRenderer
{
	[Obsolete]
	public class CustomEditorRenderer : Xamarin.Forms.Platform.Android.EditorRenderer
	{
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            // Control is null when no native view exists yet. The background swap runs on each
            // element change that has one.
            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor((int)Android.Graphics.Color.Transparent);
                Control.SetBackgroundDrawable(gd);
            }
        }
	}
}
