/*
 * Wraps an ItemReceiptFilter in a ReportFilter and adds a ShowItems flag for the report.
 */
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.ItemReceipt.Filters;

public class ItemReceiptReportFilter : ReportFilter<ItemReceiptFilter>
{
    public bool ShowItems { get; set; }
}
