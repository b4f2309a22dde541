/*
 * Filters customer quoting management by one tender order status bucket.
 */
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.QuotingManagement.Filters
{
    public class CustomerQuotingManagementFilter : QuotingManagementBaseFilter
    {
        public TenderOrderStatus Bucket { get; set; }
    }
}
