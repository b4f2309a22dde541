/*
 * Base allocation filter with one item, an optional unit and warehouse ids.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class LoadAllocationReservedPoListFilter
{
    public long ItemId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public IList<long> WarehouseIds { get; set; }
}
