/*
 * Lists the header texts of an order delete log report, with TableKey equal to the class name. It
 * has both CustomerName and VendorName columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ShowOrderDeleteLogsReportColumns
{
    public const string TableKey = "ShowOrderDeleteLogsReportColumns";

    /// <summary>
    /// Named DeletedDate, but shown as "Deleted Time".
    /// </summary>
    public const string DeletedDate = "Deleted Time";
    public const string DeletedByUser = "Deleted By";
    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string OrderAmount = "Order Amount";
    public const string Store = "Store";
    public const string CustomerName = "Customer Name";
    public const string VendorName = "Vendor Name";
    public const string Reason = "Reason";
    public const string Notes = "Notes";
}
