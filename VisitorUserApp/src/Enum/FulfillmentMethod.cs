/*
 * Order fulfillment methods, where Other, None and Unspecified are aliases sharing the value 0.
 */
using System;

namespace VisitorUserApp.Enum
{
    public enum FulfillmentMethod
    {
        Other = 0,
        None = Other,
        Unspecified = Other,
        InHouseDelivery = 1,
        ThirdPartyDelivery = 2,
        SelfPickUp = 3,
        DineInOrder = 4
    }
}
