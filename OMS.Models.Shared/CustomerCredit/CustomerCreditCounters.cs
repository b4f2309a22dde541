/*
 * Holds three customer credit counts: in review, approved and deleted.
 */
namespace OMS.Models.Shared.CustomerCredit;

public class CustomerCreditCounters
{
    public long InReviewCount { get; set; }
    public long ApprovedCount { get; set; }
    public long DeletedCount { get; set; }
}
