/*
 * Order fulfillment stages, running from Pending at 0 through Delivered at 5.
 */
using System;

namespace VisitorUserApp.Enum
{
    public enum FulfillmentStatus
    {
        Pending = 0,
        Processing = 1,
        ReadyToCollect = 2,
        ShipmentConfirmed = 3,
        OutForDelivery = 4,
        Delivered = 5
    }
}
