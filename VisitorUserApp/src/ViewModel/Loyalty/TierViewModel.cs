/*
 * Describes a loyalty tier by name, icon, point threshold and point multiplier.
 */
namespace VisitorUserApp.ViewModel.Loyalty
{
    public class TierViewModel
    {
        public string Name { get; set; }
        public decimal Threshold { get; set; }
        public string Icon { get; set; }
        public decimal PointMultiplier { get; set; }
    }
}
