/*
 * Voucher history report totals: amount and open balance sums.
 */
namespace OMS.Models.Shared.Reports.Voucher;

public class VoucherHistoryReportTotalsDto
{
	public decimal TotalAmount { get; set; }

	public decimal TotalOpenBalance { get; set; }
}
