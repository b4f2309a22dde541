/*
 * Report filter over TransferFilter criteria, plus a table key string.
 */
using OMS.Models.Shared.Filter.Transfer;
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.TransferOrder.Filters;

public class TransferOrderReportFilter : ReportFilter<TransferFilter>
{
    public string TableKey { get; set; }
}
