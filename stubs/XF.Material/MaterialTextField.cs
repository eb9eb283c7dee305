// Stands in for XF.Material (XF.Material.Forms.UI.MaterialTextField): a text field made of a Forms Entry, with the
// bindable properties the pages set in XAML and the Focused/Unfocused/TextChanged events they handle.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace XF.Material.Forms.UI
{
    public class MaterialTextField : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MaterialTextField), null, BindingMode.TwoWay, propertyChanged: OnTextChanged);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(MaterialTextField), null);
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(MaterialTextField), Color.Default);
        public static readonly BindableProperty PlaceholderFontFamilyProperty = BindableProperty.Create(nameof(PlaceholderFontFamily), typeof(string), typeof(MaterialTextField), null);
        public static readonly BindableProperty TextFontFamilyProperty = BindableProperty.Create(nameof(TextFontFamily), typeof(string), typeof(MaterialTextField), null);
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(MaterialTextField), 16d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MaterialTextField), Color.Default);
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(MaterialTextField), Color.Default);
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(MaterialTextField), ReturnType.Default);
        public static readonly BindableProperty ReturnCommandProperty = BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(MaterialTextField), null);
        public static readonly BindableProperty InputTypeProperty = BindableProperty.Create(nameof(InputType), typeof(MaterialTextFieldInputType), typeof(MaterialTextField), MaterialTextFieldInputType.Default, propertyChanged: OnInputTypeChanged);
        /// <summary>
        /// Only the stored values of ShouldAnimateUnderline, AlwaysShowUnderline, UnderlineColor
        /// and the FloatingPlaceholder properties are kept here: this stub draws no underline and
        /// no floating placeholder label, and it passes none of these values to the inner entry,
        /// unlike XF.Material, which draws both an underline and a placeholder that floats above
        /// the text.
        /// </summary>
        public static readonly BindableProperty ShouldAnimateUnderlineProperty = BindableProperty.Create(nameof(ShouldAnimateUnderline), typeof(bool), typeof(MaterialTextField), true);
        public static readonly BindableProperty AlwaysShowUnderlineProperty = BindableProperty.Create(nameof(AlwaysShowUnderline), typeof(bool), typeof(MaterialTextField), false);
        public static readonly BindableProperty UnderlineColorProperty = BindableProperty.Create(nameof(UnderlineColor), typeof(Color), typeof(MaterialTextField), Color.Default);
        public static readonly BindableProperty FloatingPlaceholderColorProperty = BindableProperty.Create(nameof(FloatingPlaceholderColor), typeof(Color), typeof(MaterialTextField), Color.Default);
        public static readonly BindableProperty FloatingPlaceholderFontSizeProperty = BindableProperty.Create(nameof(FloatingPlaceholderFontSize), typeof(double), typeof(MaterialTextField), 12d);
        public static readonly BindableProperty FloatingPlaceholderEnabledProperty = BindableProperty.Create(nameof(FloatingPlaceholderEnabled), typeof(bool), typeof(MaterialTextField), true);
        public static readonly BindableProperty IsAutoCapitalizationEnabledProperty = BindableProperty.Create(nameof(IsAutoCapitalizationEnabled), typeof(bool), typeof(MaterialTextField), false, propertyChanged: OnInputTypeChanged);
        public static readonly BindableProperty IsTextAllCapsProperty = BindableProperty.Create(nameof(IsTextAllCaps), typeof(bool), typeof(MaterialTextField), false);

        private readonly Entry _entry;

        public MaterialTextField()
        {
            _entry = new Entry();
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            _entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            _entry.SetBinding(Entry.PlaceholderColorProperty, new Binding(nameof(PlaceholderColor), source: this));
            _entry.SetBinding(Entry.FontFamilyProperty, new Binding(nameof(TextFontFamily), source: this));
            _entry.SetBinding(Entry.FontSizeProperty, new Binding(nameof(TextFontSize), source: this));
            _entry.SetBinding(Entry.TextColorProperty, new Binding(nameof(TextColor), source: this));
            _entry.SetBinding(Entry.ReturnTypeProperty, new Binding(nameof(ReturnType), source: this));
            _entry.SetBinding(Entry.ReturnCommandProperty, new Binding(nameof(ReturnCommand), source: this));
            _entry.Focused += (s, e) => SetFocus(true);
            _entry.Unfocused += (s, e) => SetFocus(false);
            Content = _entry;
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public Color PlaceholderColor
        {
            get => (Color)GetValue(PlaceholderColorProperty);
            set => SetValue(PlaceholderColorProperty, value);
        }

        public string PlaceholderFontFamily
        {
            get => (string)GetValue(PlaceholderFontFamilyProperty);
            set => SetValue(PlaceholderFontFamilyProperty, value);
        }

        public string TextFontFamily
        {
            get => (string)GetValue(TextFontFamilyProperty);
            set => SetValue(TextFontFamilyProperty, value);
        }

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public ReturnType ReturnType
        {
            get => (ReturnType)GetValue(ReturnTypeProperty);
            set => SetValue(ReturnTypeProperty, value);
        }

        public ICommand ReturnCommand
        {
            get => (ICommand)GetValue(ReturnCommandProperty);
            set => SetValue(ReturnCommandProperty, value);
        }

        public MaterialTextFieldInputType InputType
        {
            get => (MaterialTextFieldInputType)GetValue(InputTypeProperty);
            set => SetValue(InputTypeProperty, value);
        }

        public bool ShouldAnimateUnderline
        {
            get => (bool)GetValue(ShouldAnimateUnderlineProperty);
            set => SetValue(ShouldAnimateUnderlineProperty, value);
        }

        public bool AlwaysShowUnderline
        {
            get => (bool)GetValue(AlwaysShowUnderlineProperty);
            set => SetValue(AlwaysShowUnderlineProperty, value);
        }

        public Color UnderlineColor
        {
            get => (Color)GetValue(UnderlineColorProperty);
            set => SetValue(UnderlineColorProperty, value);
        }

        public Color FloatingPlaceholderColor
        {
            get => (Color)GetValue(FloatingPlaceholderColorProperty);
            set => SetValue(FloatingPlaceholderColorProperty, value);
        }

        public double FloatingPlaceholderFontSize
        {
            get => (double)GetValue(FloatingPlaceholderFontSizeProperty);
            set => SetValue(FloatingPlaceholderFontSizeProperty, value);
        }

        public bool FloatingPlaceholderEnabled
        {
            get => (bool)GetValue(FloatingPlaceholderEnabledProperty);
            set => SetValue(FloatingPlaceholderEnabledProperty, value);
        }

        public bool IsAutoCapitalizationEnabled
        {
            get => (bool)GetValue(IsAutoCapitalizationEnabledProperty);
            set => SetValue(IsAutoCapitalizationEnabledProperty, value);
        }

        public bool IsTextAllCaps
        {
            get => (bool)GetValue(IsTextAllCapsProperty);
            set => SetValue(IsTextAllCapsProperty, value);
        }

        private void SetFocus(bool focused)
        {
            // The inner entry's focus is the field's focus, so the pages' Focused/Unfocused handlers run.
            ((IElementController)this).SetValueFromRenderer(IsFocusedPropertyKey, focused);
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var field = (MaterialTextField)bindable;
            field.TextChanged?.Invoke(field, new TextChangedEventArgs((string)oldValue, (string)newValue));
        }

        private static void OnInputTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var field = (MaterialTextField)bindable;
            field._entry.IsPassword = field.InputType == MaterialTextFieldInputType.Password;
            switch (field.InputType)
            {
                case MaterialTextFieldInputType.Telephone:
                    field._entry.Keyboard = Keyboard.Telephone;
                    break;
                case MaterialTextFieldInputType.Text:
                    field._entry.Keyboard = Keyboard.Text;
                    break;
                // In this stub MaterialTextFieldInputType.Choice falls through to a plain
                // keyboard, and tapping the field opens no choice dialog, unlike XF.Material,
                // where a Choice field opens a dialog to pick its value.
                default:
                    field._entry.Keyboard = field.IsAutoCapitalizationEnabled ? Keyboard.Create(KeyboardFlags.CapitalizeSentence) : Keyboard.Default;
                    break;
            }
        }
    }
}
