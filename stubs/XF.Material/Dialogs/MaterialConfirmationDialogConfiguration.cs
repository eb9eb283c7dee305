// Stands in for XF.Material (XF.Material.Forms.UI.Dialogs.Configurations.MaterialConfirmationDialogConfiguration):
// the dialog look the callers may pass (they pass null).
namespace XF.Material.Forms.UI.Dialogs.Configurations
{
    public class MaterialConfirmationDialogConfiguration
    {
    }
}
