/*
 * Reject a whole quote request or one vendor quote; Descriptions are labels.
 */
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums;

public enum RejectQuoteActionType
{
    [Description("Reject Quote Request")]
    RejectQuoteRequest,
    [Description("Reject Vendor Quote")]
    RejectVendorQuote,
}
