/*
 * Where a rejection starts: a quote request or a vendor quote.
 */
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums;

public enum RejectQuoteSource
{
    [Description("Quote Request")]
    QuoteRequest,
    [Description("Vendor Quote")]
    VendorQuote,
}
