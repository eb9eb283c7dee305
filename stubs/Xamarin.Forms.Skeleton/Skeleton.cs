// Stands in for Xamarin.Forms.Skeleton (Xamarin.Forms.Skeleton.Skeleton): the attached properties that mark a view as
// a loading placeholder (IsParent, IsBusy, Animation, BackgroundColor).
namespace Xamarin.Forms.Skeleton
{
    /// <summary>
    /// These attached properties only store values and have no change handler. Setting IsBusy never
    /// swaps in BackgroundColor or starts the Animation, as Xamarin.Forms.Skeleton does while a
    /// view is busy.
    /// </summary>
    public static class Skeleton
    {
        public static readonly BindableProperty IsParentProperty = BindableProperty.CreateAttached("IsParent", typeof(bool), typeof(Skeleton), false);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.CreateAttached("IsBusy", typeof(bool), typeof(Skeleton), false);
        public static readonly BindableProperty AnimationProperty = BindableProperty.CreateAttached("Animation", typeof(BaseAnimation), typeof(Skeleton), null);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(Skeleton), Color.Default);

        public static bool GetIsParent(BindableObject b) => (bool)b.GetValue(IsParentProperty);

        public static void SetIsParent(BindableObject b, bool value) => b.SetValue(IsParentProperty, value);

        public static bool GetIsBusy(BindableObject b) => (bool)b.GetValue(IsBusyProperty);

        public static void SetIsBusy(BindableObject b, bool value) => b.SetValue(IsBusyProperty, value);

        public static BaseAnimation GetAnimation(BindableObject b) => (BaseAnimation)b.GetValue(AnimationProperty);

        public static void SetAnimation(BindableObject b, BaseAnimation value) => b.SetValue(AnimationProperty, value);

        public static Color GetBackgroundColor(BindableObject b) => (Color)b.GetValue(BackgroundColorProperty);

        public static void SetBackgroundColor(BindableObject b, Color value) => b.SetValue(BackgroundColorProperty, value);
    }
}
