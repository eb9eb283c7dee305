// Stands in for Plugin.InputKit (Plugin.InputKit.Shared.Controls.RadioButton): a tappable option with a text; a tap
// checks it (a radio is never unchecked by its own tap).
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RadioButton), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadioButton), Color.Default);
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(RadioButton), 14d);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(RadioButton), null);

        /// <summary>
        /// Only a label is built here, with no check circle. InputKit's RadioButton also draws its
        /// circle and has more properties, such as its value and colors.
        /// </summary>
        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(TextFontSize), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            Children.Add(label);
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsChecked = true) });
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }
    }
}
