/*
 * Filters vendor quoting management by tab, quote and request buckets, an optional vendor, and a
 * view-all flag.
 */
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.QuotingManagement.Filters
{
    public class VendorQuotingManagementFilter : QuotingManagementBaseFilter
    {
        public VendorManagementQuotingTabType SelectedTab { get; set; }

        public VendorQuoteStatus QuoteBucket { get; set; }

        public TenderOrderStatus RequestBucket { get; set; }

        public long? VendorId { get; set; }

        public bool ViewAll { get; set; }
    }
}
