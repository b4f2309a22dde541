/*
 * Holds the header texts of a per-order Slt detail report, with a TableKey equal to the class
 * name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SltDetailReportColumns
{
    public const string TableKey = "SltDetailReportColumns";

    public const string OrderType = "Order Type";
    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string Vendor = "Vendor";
    public const string Items = "Items";
    public const string Store = "Store";
}
