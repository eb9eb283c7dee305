// Stands in for Lottie.Forms (Lottie.Forms.AnimationSource, Lottie.Forms.RepeatMode): where the animation file is read
// from, and how the animation repeats.
namespace Lottie.Forms
{
    public enum AnimationSource
    {
        AssetOrBundle
    }

    public enum RepeatMode
    {
        Restart,
        Reverse
    }
}
