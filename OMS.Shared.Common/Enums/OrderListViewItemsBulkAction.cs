/*
 * Names a bulk action on order list items, with None first at zero; the members after it carry
 * Description text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum OrderListViewItemsBulkAction
{
    None,
    [Description("Use In Stock Qty")]
    AutoAllocate,
    [Description("Create new PO Request")]
    CreateNewPO,
    [Description("Use In Stock & Reserve from incoming PO")]
    AutoAllocateReservePO,
    [Description("Decrease")]
    Decrease,
}
