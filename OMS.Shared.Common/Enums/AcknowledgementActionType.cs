/*
 * Records acknowledgement actions in numbered groups, each with Description text. Customer actions
 * take 1 to 3, vendor actions 11 to 13, and manual decisions 100 and 101, leaving None at 0.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum AcknowledgementActionType
{
    [Description("None")]
    None,

    [Description("Sent to Customer")]
    SentToCustomer,

    [Description("Customer Approved")]
    ApprovedByCustomer,

    [Description("Customer Rejected")]
    RejectedByCustomer,

    [Description("Sent to Vendor")]
    SentToVendor = 11,

    [Description("Vendor Approved")]
    ApprovedByVendor,

    [Description("Vendor Rejected")]
    RejectedByVendor,

    [Description("Self Approved by")]
    ManuallyApproved = 100,

    [Description("Rejected by")]
    ManuallyRejected
}
