/*
 * One bill-of-material line shown for a purchase order request: an item name, a description, a
 * quantity and a unit name, on top of the inherited id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestBillOfMaterialDto : IdModel
{
    public string? ItemName { get; set; }

    public string? Description { get; set; }

    public decimal Qty { get; set; }

    public string? UnitOfMeasureName { get; set; }
}
