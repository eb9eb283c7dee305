// Stands in for Plugin.Badge.Abstractions' TabBadge and BadgePosition (package Xam.Plugin.Badge): the badge text, color
// and position a page sets for its tab, as attached bindable properties; no renderer draws them here.
using Xamarin.Forms;

namespace Plugin.Badge.Abstractions
{
    public enum BadgePosition
    {
        PositionTopRight,
        PositionCenter
    }

    /// <summary>
    /// Only the badge text, color and position are kept, and no renderer draws them. The plugin
    /// also has badge text color, font and margin, and more positions.
    /// </summary>
    public static class TabBadge
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), default(string));

        public static readonly BindableProperty BadgeColorProperty =
            BindableProperty.CreateAttached("BadgeColor", typeof(Color), typeof(TabBadge), Color.Default);

        public static readonly BindableProperty BadgePositionProperty =
            BindableProperty.CreateAttached("BadgePosition", typeof(BadgePosition), typeof(TabBadge), BadgePosition.PositionTopRight);

        public static string GetBadgeText(BindableObject view)
        {
            return (string)view.GetValue(BadgeTextProperty);
        }

        public static void SetBadgeText(BindableObject view, string value)
        {
            view.SetValue(BadgeTextProperty, value);
        }

        public static Color GetBadgeColor(BindableObject view)
        {
            return (Color)view.GetValue(BadgeColorProperty);
        }

        public static void SetBadgeColor(BindableObject view, Color value)
        {
            view.SetValue(BadgeColorProperty, value);
        }

        public static BadgePosition GetBadgePosition(BindableObject view)
        {
            return (BadgePosition)view.GetValue(BadgePositionProperty);
        }

        public static void SetBadgePosition(BindableObject view, BadgePosition value)
        {
            view.SetValue(BadgePositionProperty, value);
        }
    }
}
