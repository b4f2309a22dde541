/*
 * Vendor balance detail totals: summed amount and summed open balance.
 */
namespace OMS.Models.Shared.Reports.VendorBalanceDetail;

public class VendorBalanceDetailReportTotals
{
	public decimal TotalAmount { get; set; }

	public decimal TotalOpenBalance { get; set; }
}
