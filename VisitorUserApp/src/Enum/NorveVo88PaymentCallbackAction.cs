/*
 * Payment callback outcomes numbered 1 to 5, including a Requery action.
 */
using System;

namespace VisitorUserApp.Enum
{
    public enum NorveVo88PaymentCallbackAction
    {
        Success = 1,
        Failed = 2,
        Cancelled = 3,
        Requery = 4,
        Error = 5
    }
}
