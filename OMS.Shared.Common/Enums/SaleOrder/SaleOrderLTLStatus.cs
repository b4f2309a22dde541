/*
 * Lists the LTL stages of a sale order, each with a label and colour. None is the only one using a
 * named colour, and CarrierApproved and QuoteRequestClosed share one.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

public enum SaleOrderLTLStatus
{
    [Description("None")]
    [StatusColor("Black")]
    None = 0,

    [Description("Pending carrier")]
    [StatusColor("#F57C00")]
    PendingCarrier = 1,

    [Description("Carrier approved")]
    [StatusColor("#4CAF50")]
    CarrierApproved = 2,

    [Description("Request closed")]
    [StatusColor("#4CAF50")]
    QuoteRequestClosed = 3,

    [Description("Request re-scheduled")]
    [StatusColor("#F44336")]
    QuoteRequestReScheduled = 4
}
