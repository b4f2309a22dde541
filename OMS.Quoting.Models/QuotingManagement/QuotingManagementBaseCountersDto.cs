/*
 * Pending, approved, rejected and closed counts, stored as long values.
 */
namespace OMS.Quoting.Models.QuotingManagement
{
    public class QuotingManagementBaseCountersDto
    {
        public long PendingCount { get; set; }
        public long ApprovedCount { get; set; }
        public long RejectedCount { get; set; }
        public long ClosedCount { get; set; }
    }
}
