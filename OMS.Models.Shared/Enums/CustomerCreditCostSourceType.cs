/*
 * Where a customer credit takes its item cost from: invoice inventory lines, purchase orders,
 * adjustments, average or last cost, or manual entry. Values run 0 (FromInvoiceInventory) to 8
 * (ManualEntry), and each member has a display label.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum CustomerCreditCostSourceType
{
    [Description("From Invoice Inventory")]
    FromInvoiceInventory,

    [Description("From Invoice Not Trackable")]
    FromInvoiceNotTrackable,

    [Description("From Invoice PO Not Trackable")]
    FromInvoicePONotTrackable,

    [Description("Customer Purchase Order")]
    CustomerPurchaseOrder,

    [Description("Item Purchase Order")]
    ItemPurchaseOrder,

    [Description("Inventory Adjustment")]
    InventoryAdjustment,

    [Description("Item Average Cost")]
    ItemAvgCost,

    [Description("Item Last Cost")]
    ItemLastCost,

    [Description("Manual Entry")]
    ManualEntry,

}
