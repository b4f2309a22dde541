/*
 * Declares an optional quantity, cost and weight. It also requires the in-stock quantity and two
 * quantities on purchase orders, one of them a total.
 */
namespace OMS.UnitOfMeasure.Models.PurchaseOrder;

public interface IUomPurchaseOrderLineItemEx : IUomObject
{
    decimal? Qty { get; set; }
    decimal? ItemCost { get; set; }
    decimal? Weight { get; set; }
    decimal InStock { get; set; }
    decimal QuantityOnPurchaseOrders { get; set; }
    decimal TotalQuantityOnPurchaseOrders { get; set; }
}
