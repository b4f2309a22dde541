/*
 * Flags enum: each tab is one bit, so sets combine, e.g. ReceivedQuotes | Quote is 5; None is the
 * empty set.
 */
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums;

[Flags]
public enum QuoteTabs
{
    None = 0,

    [Description("RECEIVED QUOTES")]
    ReceivedQuotes = 1 << 0,

    [Description("PENDING QUOTES")]
    PendingQuotes = 1 << 1,

    [Description("THIS QUOTE")]
    Quote = 1 << 2,

    [Description("OTHER QUOTES")]
    Quotes = 1 << 3,

    [Description("THIS ORDER")]
    Order = 1 << 4,

    [Description("APPROVED QUOTE")]
    ApprovedQuotes = 1 << 5,
}
