namespace VisitorUserApp.DTO.Delivery
{
    /// <summary>
    /// Delivery fee by weight for one state: FeePerUnit for each started UnitValue.
    /// </summary>
    public class StateDeliveryFeeDTO
    {
        public int StateId { get; set; }
        public decimal FeePerUnit { get; set; }
        public decimal UnitValue { get; set; }
    }
}
