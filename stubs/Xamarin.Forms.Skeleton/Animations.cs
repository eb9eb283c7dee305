// Stands in for Xamarin.Forms.Skeleton (Xamarin.Forms.Skeleton.DefaultAnimationExtension and the animation it gives):
// `{sk:DefaultAnimation Source=Fade}` in XAML.
using System;

namespace Xamarin.Forms.Skeleton
{
    /// <summary>
    /// Only Fade is offered, whereas Xamarin.Forms.Skeleton also has Beat and shake animations.
    /// </summary>
    public enum AnimationTypes
    {
        Fade
    }

    public class BaseAnimation
    {
        public BaseAnimation(AnimationTypes type)
        {
            Type = type;
        }

        public AnimationTypes Type { get; }
    }

    public class DefaultAnimationExtension : Xaml.IMarkupExtension<BaseAnimation>
    {
        public AnimationTypes Source { get; set; }

        public BaseAnimation ProvideValue(IServiceProvider serviceProvider) => new BaseAnimation(Source);

        object Xaml.IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
