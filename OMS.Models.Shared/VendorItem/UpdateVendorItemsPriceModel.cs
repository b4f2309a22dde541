/*
 * Sets item prices for one vendor, tied to an entity given by business object type and optional
 * id.
 */
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.VendorItem;

public class UpdateVendorItemsPriceModel
{
    public long VendorId { get; set; }

    public ItemPriceModel[] ItemPrices { get; set; }

    public BusinessObjectType EntityType { get; set; }
    public long? EntityId { get; set; }
}
