/*
 * What an output split came from: nothing, a purchase order item or an inventory adjustment.
 */
namespace OMS.Domain.Enums;

public enum OutputSplitSourceType
{
    None,
    PurchaseOrderItem,
    InventoryAdjustment,
}
