namespace OMS.Domain.Models.PurchaseOrders;

/// <summary>
/// A part of a purchase order line's quantity put at one inventory location.
/// </summary>
public class PurchaseOrderItemLocationAllocationModel
{
    public long? InventoryLocationId { get; set; }

    public string? InventoryLocationName { get; set; }

    public decimal Qty { get; set; }
}
