/*
 * Vendor quote header that adds a vendor quote status to the quote header.
 */
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.VendorQuote.Base
{
    public class VendorQuoteBaseDto : QuoteBaseDto
    {
        public VendorQuoteStatus Status { get; set; }
    }
}
