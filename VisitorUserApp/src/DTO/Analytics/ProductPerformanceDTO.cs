/*
 * Analytics record pairing an AppSub and a product id with a long Duration.
 */
namespace VisitorUserApp.DTO.Analytics
{
    public class ProductPerformanceDTO
    {
        public string AppSub { get; set; }
        public long Duration { get; set; }
        public int ProductId{ get; set; }
    }
}
