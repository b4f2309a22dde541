/*
 * Pairs a purchase order line measure with the unit object it is converted from.
 */
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder;

public class ConvertPurchaseOrderItemMeasures
{
    public UomPurchaseOrderLineItemEx Measure { get; set; }
    public UomObject FromMeasure { get; set; }
}
