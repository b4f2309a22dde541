/*
 * Describes the quantity of a purchase order line still free to reserve, with its warehouse, unit,
 * parent link, position index and bucket.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder;

public class AvailForReservedPurchaseOrderItemDto : BaseDto
{
    public decimal FreeToReservedQty { get; set; }
    public long? WarehouseId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long PurchaseOrderId { get; set; }
    public long? ParentId { get; set; }
    public int Index { get; set; }
    public PurchaseOrderBucket PurchaseOrderBucket { get; set; }
}
