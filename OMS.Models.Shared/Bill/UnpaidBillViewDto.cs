/*
 * Bill totals with a computed open balance.
 */
namespace OMS.Models.Shared.Bill;

public class UnpaidBillViewDto
{
    public long BillId { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal PaidAmount { get; set; }
    /// <summary>
    /// Recomputed on each read and never stored, e.g. 1000 - 250 = 750; it goes negative if
    /// PaidAmount exceeds TotalAmount.
    /// </summary>
    public decimal OpenBalance => TotalAmount - PaidAmount;
    public DateTime BillDate { get; set; }
    public long? VendorId { get; set; }
}
