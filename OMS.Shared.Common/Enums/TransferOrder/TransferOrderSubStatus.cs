/*
 * Secondary state of a transfer order. None has an empty Description, and PartiallyAllocated alone
 * has no StatusColor.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.TransferOrder;

public enum TransferOrderSubStatus
{
    [StatusColor("#757575")]
    [Description("")]
    None = 0,

    [StatusColor("#F44336")]
    [Description("Check Stock")]
    CheckStock = 1,

    [Description("Partially Allocated")]
    PartiallyAllocated = 2,
}
