/*
 * Bulk split request made of the inherited ids and an optional shipping zone id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder;

public class BulkSplitPickOrdersModel : IdsModel
{
    public long? ShippingZoneId { get; set; }
}
