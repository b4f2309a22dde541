/*
 * Adds a received count to the base quoting management counters.
 */
namespace OMS.Domain.Models.Counters.QuotingManagement
{
    public class VendorQuotingManagementCountersModel : QuotingManagementBaseCountersModel
    {
        public long ReceivedCount { get; set; }
    }
}
