/*
 * Production confirmation states of a sale order, each with a caption and a StatusColor hex color.
 * Denied is the only one shown in red.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Enums.SaleOrder;

public enum SaleOrderProductionConfirmationStatus
{
    [Description("None"), StatusColor("#757575")]
    None,
    [Description("Requested"), StatusColor("#F57C00")]
    Requested,
    [Description("Done"), StatusColor("#4CAF50")]
    Done,
    [Description("Denied"), StatusColor("#F44336")]
    Denied,
}
