/*
 * Product kinds numbered 1 to 4, so the value 0 matches none of them.
 */
namespace VisitorUserApp.DTO.Company
{
    public enum ProductType
    {
        NormalProduct = 1,
        ServiceProduct = 2,
        Reservation = 3,
        Freebie = 4
    }
}
