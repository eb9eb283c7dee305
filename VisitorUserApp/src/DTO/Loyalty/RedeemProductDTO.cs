namespace VisitorUserApp.DTO.Loyalty
{
    /// <summary>
    /// Redeems one loyalty product for the user.
    /// </summary>
    public class RedeemProductDTO
    {
        public string AppSub { get; set; }
        public int LoyaltyProductId { get; set; }
    }
}
