/*
 * Holds the rating bar's state as bindable properties, each CLR property reading and writing
 * through GetValue and SetValue so that bindings, styles and PropertyChanged see every change.
 * OnRatingChanged is the entry point for a pick, and it stores the value through Rating so the
 * same change path runs as for any other assignment.
 */
using Xamarin.Forms;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// Row of stars showing Rating out of MaxStars, filled in FillColor. Unless IsReadonly, a tap
    /// on the stars reports the new rating through OnRatingChanged.
    /// </summary>
    public class CustomRatingBar : View
    {
        /// <summary>
        /// No validation or coercion is attached, so a Rating below 0 or above MaxStars is stored
        /// as given; the default is 0.
        /// </summary>
        public static readonly BindableProperty RatingProperty =
            BindableProperty.Create(nameof(Rating), typeof(float), typeof(CustomRatingBar), 0f);

        public static readonly BindableProperty MaxStarsProperty =
            BindableProperty.Create(nameof(MaxStars), typeof(int), typeof(CustomRatingBar), 5);

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(CustomRatingBar), Color.Default);

        public static readonly BindableProperty IsReadonlyProperty =
            BindableProperty.Create(nameof(IsReadonly), typeof(bool), typeof(CustomRatingBar), false);

        public static readonly BindableProperty IsSmallStyleProperty =
            BindableProperty.Create(nameof(IsSmallStyle), typeof(bool), typeof(CustomRatingBar), false);

        /// <summary>
        /// StepSize defaults to 1 and, like the other properties here, has no range check, so 0 or
        /// a negative value is accepted.
        /// </summary>
        public static readonly BindableProperty StepSizeProperty =
            BindableProperty.Create(nameof(StepSize), typeof(float), typeof(CustomRatingBar), 1f);

        public float Rating
        {
            get => (float)GetValue(RatingProperty);
            set => SetValue(RatingProperty, value);
        }

        public int MaxStars
        {
            get => (int)GetValue(MaxStarsProperty);
            set => SetValue(MaxStarsProperty, value);
        }

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public bool IsReadonly
        {
            get => (bool)GetValue(IsReadonlyProperty);
            set => SetValue(IsReadonlyProperty, value);
        }

        public bool IsSmallStyle
        {
            get => (bool)GetValue(IsSmallStyleProperty);
            set => SetValue(IsSmallStyleProperty, value);
        }

        public float StepSize
        {
            get => (float)GetValue(StepSizeProperty);
            set => SetValue(StepSizeProperty, value);
        }

        /// <summary>
        /// Called by the platform control when the user picks a rating.
        /// </summary>
        public void OnRatingChanged(float rating)
        {
            // SetValue raises PropertyChanged only when the value differs. The property was
            // created with the default OneWay mode, so a binding on Rating must be TwoWay for the
            // pick to reach its source.
            Rating = rating;
        }
    }
}
