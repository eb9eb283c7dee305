/*
 * Renders CustomRatingBar as a native Android RatingBar, built once from the element's star count,
 * size style, rating and colours. OnElementChanged creates the bar through SetStars only while no
 * native control exists. Later Rating changes are pushed into that same bar by
 * OnElementPropertyChanged. User changes flow back through the RatingBarChange handler to
 * element.OnRatingChanged, and that handler is attached only when the element is not read-only.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using VisitorUserApp.CustomControl;
using VisitorUserApp.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using coreG = AndroidX.Core.Graphics;
using AW = Android.Widget;

[assembly: ExportRenderer(typeof(CustomRatingBar), typeof(CustomRatingBarRenderer))]
namespace VisitorUserApp.Droid.CustomRenderer
{
    public class CustomRatingBarRenderer : ViewRenderer<CustomRatingBar, AW.RatingBar>
    {
        CustomRatingBar element;
        private AW.RatingBar ratingBar;
        private Context _context;

        public CustomRatingBarRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomRatingBar> e)
        {
            // Without an element there is nothing to build. The element is cached here because
            // SetStars and the change handler both read it.
            if(this.Element == null)
                return;
            element = this.Element;
            base.OnElementChanged(e);
            // A non-null Control means SetStars already ran, so a repeated element change does not
            // rebuild the bar.
            if (this.Element == null || Control != null)
                return;

            SetStars();
        }

        public void SetStars()
        {
            // The style attribute picks small or normal stars. StepSize 1 limits user choices to
            // whole stars.
            ratingBar = new AW.RatingBar(_context, null, element.IsSmallStyle ? Android.Resource.Attribute.RatingBarStyleSmall : Android.Resource.Attribute.RatingBarStyle)
            {
                StepSize = 1,
                NumStars = element.MaxStars,
                Rating = element.Rating
            };

            RegisterEvents(element.IsReadonly);

            LayerDrawable stars = (LayerDrawable)ratingBar.ProgressDrawable;
            SetDefaultColor(stars);
            SetFillColor(stars);

            SetNativeControl(ratingBar);
        }

        void RegisterEvents(bool isReadOnly)
        {
            // Removing the handler first stops it from being attached twice, since this runs again
            // on every Rating change.
            ratingBar.RatingBarChange -= Control_RatingBarChange;

            if (!isReadOnly)
            {
                ratingBar.RatingBarChange += Control_RatingBarChange;
            }
        }

        void SetFillColor(LayerDrawable drawable)
        {
            // API 21 and above tint the whole LayerDrawable. Older versions filter only layer 2,
            // the layer that draws the filled stars.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 21)
            {
                coreG.Drawable.DrawableCompat.SetTint(drawable, element.FillColor.ToAndroid());
            }
            else
            {
                drawable.GetDrawable(2).SetColorFilter(element.FillColor.ToAndroid(), PorterDuff.Mode.SrcAtop);
            }
        }

        void SetDefaultColor(LayerDrawable drawable)
        {
            // Layer 0 draws the unfilled stars, which are painted gray whatever the element's
            // colours are.
            drawable.GetDrawable(0).SetColorFilter(Android.Graphics.Color.Gray, PorterDuff.Mode.SrcAtop);
        }

        void Control_RatingBarChange(object sender, AW.RatingBar.RatingBarChangeEventArgs e)
        {
            element.OnRatingChanged(e.Rating);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName.Equals(CustomRatingBar.RatingProperty.PropertyName))
            {
                // Detaching before setting Rating stops the programmatic update from raising
                // RatingBarChange and echoing back into OnRatingChanged. The handler is restored
                // afterwards according to IsReadonly.
                RegisterEvents(true);

                ratingBar.Rating = element.Rating;

                RegisterEvents(element.IsReadonly);

                // The fill tint is reapplied after the rating is updated.
                SetFillColor((LayerDrawable)ratingBar.ProgressDrawable);
            }
        }
    }
}
