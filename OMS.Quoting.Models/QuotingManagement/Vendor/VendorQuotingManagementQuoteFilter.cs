/*
 * Vendor quote filter whose bucket is a vendor quote status.
 */
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuotingManagement;

namespace OMS.Quoting.Models.QuotingManagement.Vendor
{
    public class VendorQuotingManagementQuoteFilter : QuotingManagementClientBaseDto
    {
        public VendorQuoteStatus Bucket { get; set; }
    }
}
