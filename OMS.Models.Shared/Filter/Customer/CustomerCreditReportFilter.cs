/*
 * Customer credit report filter: the generic ReportFilter over CustomerCreditFilter, plus
 * ShowItems.
 */
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerCreditReportFilter : ReportFilter<CustomerCreditFilter>
{
    public bool ShowItems { get; set; }
}
