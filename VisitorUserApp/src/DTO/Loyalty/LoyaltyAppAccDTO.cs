namespace VisitorUserApp.DTO.Loyalty
{
    /// <summary>
    /// The user's loyalty account: points to spend, points earned in all, and the tier name.
    /// </summary>
    public class LoyaltyAppAccDTO
    {
        public decimal AvailablePoint { get; set; }
        public decimal TotalEarned { get; set; }
        public string CurrentTier { get; set; }
    }
}
