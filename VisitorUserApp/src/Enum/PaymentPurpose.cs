/*
 * What a payment is for: Appointment is 1 and Membership is 2.
 */
using System;

namespace VisitorUserApp.Enum
{
    public enum PaymentPurpose
    {
        Appointment = 1,
        Membership = 2
    }
}
