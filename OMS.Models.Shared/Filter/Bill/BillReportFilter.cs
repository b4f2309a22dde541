/*
 * Report filter over BillFilter that adds item, payment-column and consignment options.
 */
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.Bill;

public class BillReportFilter : ReportFilter<BillFilter>
{
	public bool ShowItems { get; set; }

	public bool ShowPaymentColumns { get; set; }

	public bool IsConsignment { get; set; }
}
