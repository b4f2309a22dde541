/*
 * Vendor quote statuses with display descriptions; Pending through Draft (0 to 5) also carry a
 * StatusColor attribute.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums
{
    public enum VendorQuoteStatus
    {
        /// <summary>
        /// All is -1, so it sits below every other status; Pending, at 0, is the value of an unset
        /// VendorQuoteStatus.
        /// </summary>
        [Description("All")]
        All = -1,
        [Description("Pending")]
        [StatusColor("#F57C00")]
        Pending = 0,
        [Description("Approved")]
        [StatusColor("#4CAF50")]
        Approved = 1,
        [Description("Received")]
        [StatusColor("#2196F3")]
        Received = 2,
        [Description("Rejected")]
        [StatusColor("#F44336")]
        Rejected = 3,
        [Description("Closed")]
        [StatusColor("#9C27B0")]
        Closed = 4,
        [Description("Draft")]
        [StatusColor("#757575")]
        Draft = 5,

        /// <summary>
        /// None is 6, not 0, and from here on members carry no color attribute; NoQuote,
        /// DidNotQuote and NotQuoted are separate values with distinct descriptions.
        /// </summary>
        [Description("None")]
        None = 6,
        [Description("Accepted")]
        Accepted = 7,
        [Description("Canceled")]
        Canceled = 8,
        [Description("Complete")]
        Complete = 9,
        [Description("Updated")]
        Updated = 10,
        [Description("No Quote")]
        NoQuote = 11,
        [Description("Did Not Quote")]
        DidNotQuote = 12,
        [Description("Quoted")]
        Quoted = 13,
        [Description("Submitted")]
        Submitted = 14,
        [Description("Not Quoted")]
        NotQuoted = 15,
        [Description("Ordered")]
        Ordered = 16,
    }
}
