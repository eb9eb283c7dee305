// Stands in for XF.Material (XF.Material.Forms.UI.MaterialTextFieldInputType): the input kinds the pages set.
namespace XF.Material.Forms.UI
{
    public enum MaterialTextFieldInputType
    {
        Default,
        Text,
        Password,
        Telephone,
        Choice
    }
}
