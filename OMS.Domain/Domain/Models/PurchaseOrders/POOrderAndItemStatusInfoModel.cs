/*
 * Pairs a purchase order's id and status with an order item's id and status; only the order status
 * is non-nullable, and the action manager input derives from it.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Domain.Models.PurchaseOrders;

public class POOrderAndItemStatusInfoModel
{
    public long? PurchaseOrderId { get; set; }
    public PurchaseOrderStatus PurchaseOrderStatus { get; set; }
    public long? PurchaseOrderItemId { get; set; }
    public PurchaseOrderItemStatus? PurchaseOrderItemStatus { get; set; }
}
