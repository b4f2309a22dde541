/*
 * Kinds of source line a bill item can come from, with None at 0.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Bill;

public enum BillItemType
{
    [Description("None")]
    None = 0,
    [Description("Purchase Order Item")]
    PurchaseOrderItem,
    [Description("Autoflow Ticket Item")]
    AutoflowTicketItem,
    [Description("Custom Assembly Item")]
    CustomAssemblyItem,
    /// <summary>
    /// Takes 4 implicitly and is the only member without a Description.
    /// </summary>
    ItemShippingOrderItem
}
