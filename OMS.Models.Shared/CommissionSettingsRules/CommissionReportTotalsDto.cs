/*
 * Three decimal totals for the commission report: commission, order amount and commission sale.
 */
namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class CommissionReportTotalsDto
	{
		public decimal CommissionTotal { get; set; }

		public decimal OrderTotalAmount { get; set; }
		
		public decimal CommissionSaleTotal { get; set; }
	}
}
