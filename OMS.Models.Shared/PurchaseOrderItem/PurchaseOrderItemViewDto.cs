/*
 * Read view of one purchase order item: its status, the item, quantities (ordered, received,
 * requested, not received, free to reserve), the parent order's id, bucket and number, the
 * expected date, the warehouse, the unit of measure and the group.
 */
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrderItem;

public class PurchaseOrderItemViewDto : Base.BaseDto
{
    public PurchaseOrderItemStatus Status { get; set; }
    public long? ItemId { get; set; }
    public decimal? ItemQty { get; set; }
    /// <summary>
    /// Property names keep the spelling Recived; renaming them would change the serialized field
    /// names.
    /// </summary>
    public decimal? RecivedQty { get; set; }
    public decimal? RequestedQty { get; set; }
    public decimal? NotRecivedQty { get; set; }
    /// <summary>
    /// Stored value; nothing in this class keeps it in step with the other quantities.
    /// </summary>
    public decimal? FreeToReservedQty { get; set; }
    public long PurchaseOrderId { get; set; }
    public PurchaseOrderBucket PurchaseOrderBucket { get; set; }
    public string? PONumber { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public long? WarehouseId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? GroupId { get; set; }
}
