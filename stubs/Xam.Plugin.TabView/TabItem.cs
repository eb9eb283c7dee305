// Stands in for Xam.Plugin.TabView (Xam.Plugin.TabView.TabItem): one tab of a TabViewControl, its header text, a size
// number (which the app uses as a tag) and its content.
using Xamarin.Forms;

namespace Xam.Plugin.TabView
{
    [ContentProperty(nameof(Content))]
    public class TabItem : BindableObject
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabItem), null);
        public static readonly BindableProperty HeaderIconSizeProperty = BindableProperty.Create(nameof(HeaderIconSize), typeof(double), typeof(TabItem), 32d);
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(TabItem), null);

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public double HeaderIconSize
        {
            get => (double)GetValue(HeaderIconSizeProperty);
            set => SetValue(HeaderIconSizeProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }
    }
}
