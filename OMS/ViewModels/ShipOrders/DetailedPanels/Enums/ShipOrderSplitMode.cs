/*
 * Ways to split a ship order. Each value carries a Name and a Description for display, and None
 * has both empty. Note that SplitByItemQty is labelled Split By Qty.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ViewModels.ShipOrders.DetailedPanels.Enums;
public enum ShipOrderSplitMode
{
    [Name("")]
    [Description("")]
    None,
    [Name("Split By Avail Items")]
    [Description("Split By Avail Items")]
    SplitByAvailItems,
    [Name("Split By Qty")]
    [Description("Split By Qty")]
    SplitByItemQty,
    [Name("Split By SLT")]
    [Description("Split By SLT")]
    SplitBySlt,
    [Name("Split By Weight")]
    [Description("Split by Weight")]
    SplitByWeight
}
