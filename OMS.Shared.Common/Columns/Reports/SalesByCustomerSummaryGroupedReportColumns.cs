/*
 * Holds one header, shown as "Customer", and a TableKey that repeats the class name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByCustomerSummaryGroupedReportColumns
{
    public const string TableKey = "SalesByCustomerSummaryGroupedReportColumns";

    public const string CustomerName = "Customer";
}
