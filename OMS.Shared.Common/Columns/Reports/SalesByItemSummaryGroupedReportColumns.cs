/*
 * Holds one header, "Item Description", and a TableKey that repeats the class name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByItemSummaryGroupedReportColumns
{
    public const string TableKey = "SalesByItemSummaryGroupedReportColumns";

    public const string ItemDescription = "Item Description";
}
