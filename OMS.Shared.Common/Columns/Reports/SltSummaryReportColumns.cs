/*
 * Holds three header texts and a TableKey, and OrderCount is shown as "SLT Count".
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SltSummaryReportColumns
{
    public const string TableKey = "SltSummaryReportColumns";

    public const string Vendor = "Vendor";
    public const string OrderCount = "SLT Count";
    public const string Warehouse = "Warehouse";
}
