/*
 * Per-state counts for quoting management: pending, approved, rejected and closed, held as long
 * values.
 */
namespace OMS.Domain.Models.Counters.QuotingManagement
{
    public class QuotingManagementBaseCountersModel
    {
        public long PendingCount { get; set; }
        public long ApprovedCount { get; set; }
        public long RejectedCount { get; set; }
        public long ClosedCount { get; set; }
    }
}
