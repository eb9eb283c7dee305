/*
 * Draws OutlineLabel text as white text over a yellow stroked copy, which gives an outline. The
 * renderer swaps in a new StrokeTextView whenever an OutlineLabel property changes. StrokeTextView
 * holds a second TextView whose paint strokes the glyphs. It keeps that copy's text in step during
 * measure, gives it the same bounds, and draws it first so the white fill lands on top.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using VisitorUserApp.CustomControl;
using VisitorUserApp.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(OutlineLabel), typeof(MyOutLineTextViewRenderer))]
namespace VisitorUserApp.Droid.CustomRenderer
{
    
    public class MyOutLineTextViewRenderer : LabelRenderer
    {
        private Context context;

        public MyOutLineTextViewRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Any property change, not only Text, builds a fresh StrokeTextView from the current
            // label text and replaces the native control. Font, colour and other label settings
            // are not carried over, and the size is fixed at 20.
            if (base.Control != null)
            {
                var label = sender as OutlineLabel;
                if (label != null)
                {
                    var strokeView = new StrokeTextView(context)
                    {
                        Text = label.Text,
                        TextSize = 20,
                    };
                    strokeView.SetTextColor(Android.Graphics.Color.White);
                    base.SetNativeControl(strokeView);
                }
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
        }
    }

    /// <summary>
    /// Outlined, stroked Android TextView.
    /// </summary>
    public class StrokeTextView : TextView
    {
        /// <summary>
        /// This TextView is not added to the view hierarchy here. This view measures, lays out and
        /// draws it by hand.
        /// </summary>
        private TextView borderText;

        public StrokeTextView(Context context) : base(context)
        {
            borderText = new TextView(context);
            init();
        }

        public StrokeTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            borderText = new TextView(context, attrs);
            init();
        }

        public StrokeTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            borderText = new TextView(context, attrs, defStyle);
            init();
        }

        public void init()
        {
            var paint = borderText.Paint;
            // The stroke is 8 pixels wide and centred on the glyph edges, so about 4 pixels extend
            // beyond the white fill drawn over it.
            paint.StrokeWidth = 8;
            paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
            borderText.SetTextColor(Android.Graphics.Color.Rgb(255, 238, 83));
            // Gravity is copied once at construction, so later Gravity changes on this view do not
            // reach the outline.
            borderText.Gravity = base.Gravity;
            borderText.TextSize = 20;
        }

        public override ViewGroup.LayoutParams LayoutParameters
        {
            get => base.LayoutParameters;
            set => base.LayoutParameters = value;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var text = borderText.Text;
            // Text is synced during measure, which runs before draw after a text change.
            // PostInvalidate then asks for a redraw with the new outline.
            if (text == null || !text.Equals(base.Text))
            {
                borderText.Text = base.Text;
                this.PostInvalidate();
            }
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Measuring with the same specs gives the outline the same size as the main text.
            borderText.Measure(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // The outline gets exactly the bounds passed to this view.
            borderText.Layout(left, top, right, bottom);
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            // The stroked copy is drawn first, so the main text then covers the inner half of the
            // stroke.
            borderText.Draw(canvas);
            base.OnDraw(canvas);
        }
    }
}
