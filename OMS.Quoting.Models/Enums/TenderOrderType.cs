/*
 * Lists the kinds of tender order with the labels shown for each; only the first three values
 * carry a Name attribute alongside their Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums
{
    /// <summary>
    /// Name and Description hold the same label text.
    /// </summary>
    public enum TenderOrderType
    {
        [Description("Available Order")]
        [Name("Available Order")]
        AvailableOrder = 0,
        [Description("Rate Quote")]
        [Name("Rate Quote")]
        RateQuote = 1,

        [Description("None")]
        [Name("None")]
        None = 2,
        /// <summary>
        /// From here on, values have a Description but no Name attribute.
        /// </summary>
        [Description("Order By Item")]
        OrderByItem = 3,
        [Description("Request Quote")]
        RequestQuote = 4,
        [Description("Mill Price")]
        MillPrice = 5,
        [Description("Preorder")]
        Preorder = 6,
        /// <summary>
        /// QuoteRequest is a separate value from RequestQuote, and its label differs only in word
        /// order.
        /// </summary>
        [Description("Quote Request")]
        QuoteRequest = 7,
    }
}
