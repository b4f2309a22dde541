/*
 * Text of a new email note and the vendor quote it belongs to.
 */
using OMS.Quoting.Models.VendorQuote;

namespace OMS.Quoting.Models.QuotingEmailNote
{
    public class CreateQuotingEmailNoteContract
    {
        public long VendorQuoteId { get; set; }

        public string Text { get; set; }
    }
}
