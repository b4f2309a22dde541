/*
 * Sets up the popular items report: a last-sold customer filter, the chosen report rows, an
 * export-only-selected switch and the customer name.
 */
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;

namespace OMS.Models.Shared.Item.Filters;

public class PopularItemsReportFilter : ReportFilter<CustomerLastSoldFilter>
{
    public bool ExportOnlySelected { get; set; }
    public List<CustomerPopularItemReportModel> Items { get; set; }
    public string CustomerName { get; set; }
}
