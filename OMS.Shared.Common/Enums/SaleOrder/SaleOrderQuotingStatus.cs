/*
 * Tracks how far an order has got in quoting, from requesting vendor quotes to approval or
 * rejection. Members 0 to 9 carry a Description and a hex colour. Members 10 to 16 carry only a
 * Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Quoting progress of an order.
/// </summary>
public enum SaleOrderQuotingStatus
{
    [Description("None")]
    [StatusColor("#757575")]
    None = 0,
    
    [Description("Pending Vendor Quote")]
    [StatusColor("#F57C00")]
    PendingVendorQuote = 1,
    
    /// <summary>
    /// ApprovedByManager and ApprovedByCustomer show identical text and colour, so only the value
    /// tells them apart.
    /// </summary>
    [Description("Quote Request was Approved")]
    [StatusColor("#4CAF50")]
    ApprovedByManager = 2,
    
    [Description("Quote Request was Approved")]
    [StatusColor("#4CAF50")]
    ApprovedByCustomer = 3,
    
    /// <summary>
    /// QuoteRejected shows only "Rejected". QuoteApproved (13) shows "Quote Approved", which is
    /// distinct from the text shared by ApprovedByManager and ApprovedByCustomer.
    /// </summary>
    [Description("Rejected")]
    [StatusColor("#F44336")]
    QuoteRejected = 4,
    
    [Description("To Be Quoted")]
    [StatusColor("#757575")]
    ToBeQuoted = 5,

    [Description("Vendor Quotes Received")]
    [StatusColor("#2196F3")]
    VendorQuotesReceived = 6,

    [Description("Open")]
    [StatusColor("#757575")]
    Open = 7,
    [Description("Sent")]
    [StatusColor("#757575")]
    Sent = 8,
    [Description("Sending Quote")]
    [StatusColor("#757575")]
    SendingQuote = 9,
    /// <summary>
    /// QuoteRequested and every member after it have no StatusColor, unlike Open, Sent and
    /// SendingQuote, which are grey.
    /// </summary>
    [Description("Quote Requested")]
    QuoteRequested = 10,
    [Description("Quoting")]
    Quoting = 11,
    [Description("Awaiting Customer Approval")]
    AwaitingCustomerApproval = 12,
    [Description("Quote Approved")]
    QuoteApproved = 13,
    [Description("Quote With Restrictions")]
    QuoteWithRestrictions = 14,
    [Description("Revised By Calculations")]
    RevisedByCalculations = 15,
    [Description("Revised By User")]
    RevisedByUser = 16,
}
