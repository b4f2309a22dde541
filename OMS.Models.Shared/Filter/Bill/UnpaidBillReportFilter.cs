/*
 * Report filter over UnpaidBillFilter that adds item display and consignment flags.
 */
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.Bill;

public class UnpaidBillReportFilter : ReportFilter<UnpaidBillFilter>
{
	public bool ShowItems { get; set; }

	public bool IsConsignment { get; set; }
}
