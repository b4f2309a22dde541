/*
 * Describes one expense line of a check: account, amount, billable flag, customer or vendor, memo
 * and timestamps, with Qb ids beside the local ids.
 */
namespace OMS.Models.Shared.QuickBooks.Check;

public class CheckExpenseModel
{
    public long? Id { get; set; }
    public long? AccountId { get; set; }
    public string AccountQbId { get; set; }
    public decimal? Amount { get; set; }
    public bool BillableStatus { get; set; }
    public long? CustomerId { get; set; }
    public long? VendorId { get; set; }
    public string CustomerQbId { get; set; }
    public string Memo { get; set; }

    public DateTime CreateDate { get; set; }
    public DateTime? UpdateDate { get; set; }
}
