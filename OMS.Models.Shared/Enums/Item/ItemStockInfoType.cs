/*
 * Stock figures shown for an item, each with a display label.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Item;

public enum ItemStockInfoType
{
    [Description("In Stock")] InStock,
    [Description("Available")] Available,
    [Description("Allocated")] Allocated,
    [Description("Incoming PO")] IncomingPo,

    /// <summary>
    /// The explicit 4 and 5 continue the implicit 0 to 3 without gaps.
    /// </summary>
    [Description("Packing")]
    Packing = 4,
    [Description("Shelf")]
    Shelf = 5,
}
