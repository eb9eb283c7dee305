namespace VisitorUserApp.DTO.Delivery
{
    /// <summary>
    /// Delivery fee for an order, with an optional note to show beside it.
    /// </summary>
    public class DeliveryInfoDTO
    {
        public decimal Fee { get; set; }
        public string Note { get; set; }
    }
}
