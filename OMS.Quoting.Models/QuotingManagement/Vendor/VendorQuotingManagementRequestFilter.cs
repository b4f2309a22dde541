/*
 * Vendor request filter whose bucket is a tender order status.
 */
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuotingManagement;

namespace OMS.Quoting.Models.QuotingManagement.Vendor
{
    public class VendorQuotingManagementRequestFilter : QuotingManagementClientBaseDto
    {
        public TenderOrderStatus Bucket { get; set; }
    }
}
