/*
 * Request data for approving one vendor quote: the quote id, the chosen result type, a reason for
 * the status change, the status for related vendor quotes and a flag about keeping them open.
 */
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveSingleVendorQuoteModel
    {
        public long VendorQuoteId { get; set; }

        public ApproveTenderOrderResultType ApproveQuoteRequestResultType { get; set; }

        public string ChangingStatusReason { get; set; }

        public VendorQuoteStatus RelatedVendorQuotesStatus { get; set; }

        public bool KeepRelatedQuotesOpen { get; set; }
    }
}
