/*
 * Tracks customer approval from the public page, each stage with a label and colour. All four
 * stages carry the same colour, so only the label tells them apart.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

public enum SaleOrderPublicPageApprovalStatus
{
    [Description("None")]
    [StatusColor("#757575")]
    None = 0,

    [Description("Pending Customer Approval")]
    [StatusColor("#757575")]
    PendingApproval = 1,
    
    [Description("Order was approved by Customer")]
    [StatusColor("#757575")]
    Approved = 2,

    [Description("Declined")]
    [StatusColor("#757575")]
    Declined = 3,
}
