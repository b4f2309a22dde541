/*
 * Production readiness of a purchase order item, numbered 0 to 3, each with Description and
 * StatusColor; None has empty Description text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

public enum PurchaseOrderItemProductionStatus
{
    [Description("")]
    [StatusColor("#757575")]
    None = 0,
    [Description("Not Ready")]
    [StatusColor("#F57C00")]
    NotReady = 1,
    [Description("Ready")]
    [StatusColor("#2196F3")]
    Ready = 2,
    [Description("Completed")]
    [StatusColor("#4CAF50")]
    Completed = 3
}
