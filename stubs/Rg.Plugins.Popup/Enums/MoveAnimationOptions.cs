// Stands in for Rg.Plugins.Popup's MoveAnimationOptions: where a popup's animation starts and ends.
namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}
