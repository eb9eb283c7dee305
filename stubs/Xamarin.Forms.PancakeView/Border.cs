// Stands in for Xamarin.Forms.PancakeView (Xamarin.Forms.PancakeView.Border): the border's colour and thickness.
namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Only colour and thickness, whereas PancakeView's Border also takes a dash pattern and
    /// gradient.
    /// </summary>
    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);
        public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border), 1);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public int Thickness
        {
            get => (int)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }
    }
}
