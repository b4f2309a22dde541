/*
 * Requested sub-status of a sale order. Default, not None, is the zero value, so an unset field
 * reads as Default.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

public enum SaleOrderRequestedSubStatus
{
    [Description("Default")]
    Default = 0,
    [Description("Request")]
    Request = 1,

    [Description("None")]
    None = 2,
    [Description("Pricing Requested")]
    PricingRequested = 3,
    [Description("Awaiting Approval")]
    AwaitingApproval = 4,
}
