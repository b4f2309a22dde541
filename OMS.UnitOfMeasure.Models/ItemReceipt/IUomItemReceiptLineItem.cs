/*
 * Collects a receipt line's item cost and its quantities: original, received, returned, two
 * not-received counts, and assembly order. It adds the purchase order item's quantity and received
 * quantity, the quantity to receive, POReceivedQty and scanned. Every member is nullable, so each
 * can be absent on its own.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.ItemReceipt;

public interface IUomItemReceiptLineItem : IUomObject
{
    decimal? ItemCost { get; set; }
    decimal? OriginalQty { get; set; }
    decimal? ReceivedQty { get; set; }
    decimal? ReturnQty { get; set; }
    decimal? NotReceivedPORQty { get; set; }
    decimal? NotReceivedToStockQty { get; set; }
    decimal? AssemblyOrderQty { get; set; }
    decimal? PurchaseOrderItemQty { get; set; }
    decimal? PurchaseOrderItemReceivedQty { get; set; }
    decimal? QtyToReceive { get; set; }
    decimal? POReceivedQty { get; set; }
    decimal? ScannedQty { get; set; }
}
