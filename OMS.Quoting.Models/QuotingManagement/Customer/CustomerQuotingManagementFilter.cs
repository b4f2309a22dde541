/*
 * Customer quoting filter that adds a tender order status bucket.
 */
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.QuotingManagement.Customer
{
    public class CustomerQuotingManagementFilter: QuotingManagementBaseFilter
    {
        public TenderOrderStatus Bucket { get; set; }
    }
}
