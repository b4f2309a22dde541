/*
 * Two kinds of vendor quote, available order (0) and rate quote (1), each labelled by both Name
 * and Description.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum VendorQuoteType
    {
        [Name("Available Order")]
        [Description("Available Order")]
        AvailableOrder,

        [Name("Rate Quote")]
        [Description("Rate Quote")]
        RateQuote,

    }
}
