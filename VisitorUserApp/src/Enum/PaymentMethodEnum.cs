/*
 * Payment gateways: pelnoRix is 1 and Paytabs is 2, so 0 names neither.
 */
using System;

namespace VisitorUserApp.Enum
{
    public enum PaymentMethodEnum
    {
        pelnoRix = 1,
        Paytabs = 2,
    }
}
