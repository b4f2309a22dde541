/*
 * Looks up items by an array of nullable ids, optionally scoped to a vendor, a unit-of-measure
 * context and a warehouse.
 */
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Models.Shared.Item.Item.Params;

public class SearchItemsByIdsParam
{
    public long?[] Ids { get; set; }
    public long? VendorId { get; set; }
    public UnitOfMeasureBusinessObjectType? Type { get; set; }
    public long? WarehouseId { get; set; }
}
