using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// The module a purchase order line was added from, which decides the default conflict settings
/// it takes.
/// </summary>
public enum PurchaseOrderAddedFromModules
{
    [Description("Sale Order")]
    SaleOrder = 0,
    [Description("Open Orders")]
    OpenOrders = 1,
}
