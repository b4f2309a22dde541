/*
 * Vendor counters that add a received count to the base counters.
 */
namespace OMS.Quoting.Models.QuotingManagement.Vendor
{
    public class VendorQuotingManagementCountersDto : QuotingManagementBaseCountersDto
    {
        public long ReceivedCount { get; set; }
    }
}
