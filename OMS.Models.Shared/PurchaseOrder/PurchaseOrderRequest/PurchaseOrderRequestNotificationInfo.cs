/*
 * Data used to build a purchase order request notification: the item name and description, the
 * request number, the sale order number and the quantity.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestNotificationInfo: BaseDto
{
    public string? ItemName { get; set; }

    public string? RequestNumber { get; set; }

    public string? ItemDescription { get; set; }

    public string? SONumber { get; set; }

    public decimal Qty { get; set; }
}
