/*
 * Loyalty voucher validity: Valid is 1 and Invalid is 2, so 0 names neither.
 */
namespace VisitorUserApp.DTO.Loyalty
{
    public enum LoyaltyVoucherStatus
    {
        Valid = 1,
        Invalid = 2
    }
}
