/*
 * Deposit report filter: the generic ReportFilter over DepositFilterModel, plus ShowItems and a
 * TableKey string.
 */
using OMS.Models.Shared.Deposit;
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.Deposit;

public class DepositReportFilter : ReportFilter<DepositFilterModel>
{
    public bool ShowItems { get; set; }

    public string TableKey { get; set; }
}
