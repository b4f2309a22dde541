/*
 * Extends UomQty with optional inventory location and sale order ids.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.ItemReceipt;

public class ItemReceiptItemLocationUomInfo: UomQty
{
    public long? InventoryLocationId { get; set; }
    public long? SaleOrderId { get; set; }
}
