/*
 * Voucher kinds: Normal is 1 and Loyalty is 2, so 0 names neither.
 */
using System;

namespace VisitorUserApp.Enum
{
    public enum VoucherType
    {
        Normal = 1,
        Loyalty = 2
    }
}
