/*
 * Lists price comparison actions with matching Name and Description labels, and values run 0 to 5
 * without gaps.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.ComparePrices
{
    /// <summary>
    /// None is zero and shows as blank text.
    /// </summary>
    public enum ComparePriceActionType
    {
        [Name("")]
        [Description("")]
        None,

        [Description("Reject Quote")]
        [Name("Reject Quote")]
        RejectQuote,

        [Description("Unquoted")]
        [Name("Unquoted")]
        Unquoted,

        [Description("Hide Qty")]
        [Name("Hide Qty")]
        HideQty,

        /// <summary>
        /// PreReject is pinned to 4, the same number that implicit order after HideQty at 3 would
        /// give.
        /// </summary>
        [Description("Pre Reject")]
        [Name("Pre Reject")]
        PreReject = 4,
        [Description("Accepted")]
        [Name("Accepted")]
        Accepted = 5,
    }
}
