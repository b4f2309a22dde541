/*
 * Three 64-bit counts of vendor credits by review, approval and deletion.
 */
namespace OMS.Models.Shared.VendorCredit;

public class VendorCreditCounters
{
    public Int64 InReviewCount { get; set; }
    public Int64 ApprovedCount { get; set; }
    public Int64 DeletedCount { get; set; }
}
