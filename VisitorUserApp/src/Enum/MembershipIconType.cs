/*
 * Membership benefit icon kinds numbered 1 to 6, with Other at 0.
 */
using System;

namespace VisitorUserApp.Enum
{
    public enum MembershipIconType
    {
        Birthday = 1,
        FreeCredit = 2,
        Freebies = 3,
        Discount = 4,
        NewLaucnh = 5,
        VIPInvitation = 6,
        Other = 0
    }
}
