/*
 * Ways a sale order line can be allocated, such as from stock, purchasing, production or transfer.
 * Every value except None carries a short Name code, such as IS or PO, and a longer Description.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Enums.SaleOrder.AllocationLifecycle;

public enum SaleOrderAllocationLifecycleType
{
    None = 0,

    [Name("IS")]
    [Description("In-Stock Allocation")]
    Stock = 1,

    [Name("PO")]
    [Description("Purchase Order")]
    Purchasing = 2,

    [Name("APR")]
    [Description("Production Request")]
    Production = 3,

    [Name("PR")]
    [Description("Production Line Request")]
    ProductionLine = 4,

    [Name("TR")]
    [Description("Inter-Warehouse Transfer")]
    Transfer = 5,

    [Name("SH")]
    [Description("Ship Order")]
    Shipping = 6,

    [Name("NR")]
    [Description("Not Reserved")]
    NotReserved = 7,

    [Name("CS")]
    [Description("Check Stock")]
    CheckStock = 8,

    /// <summary>
    /// Backorder has no explicit number, so it takes 9 from the CheckStock = 8 before it.
    /// </summary>
    [Name("BO")]
    [Description("Backorder")]
    Backorder,
    [Name("Unknown")]
    [Description("Unknown")]
    Unknown = 10,
    [Name("Mto Builder Item")]
    [Description("Mto Builder Item")]
    MtoBuilderItem = 11,
}
